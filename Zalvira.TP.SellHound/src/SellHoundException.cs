/*
 * Exception type for this namespace, whose constructors pass the message and optional inner
 * exception to Exception.
 */
using System;

namespace Zalvira.TP.SellHound
{
    public class SellHoundException : Exception
    {
        public SellHoundException(string message) : base(message) { }
        public SellHoundException(string message, Exception inner) : base(message, inner) { }
        public SellHoundException() { }
    }
}
