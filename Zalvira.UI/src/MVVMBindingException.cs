/*
 * Exception type whose two constructors pass the message and optional inner exception straight to
 * Exception.
 */
using System;

namespace Zalvira.UI
{
    public class MVVMBindingException : Exception
    {
        public MVVMBindingException(string message) : base(message) { }
        public MVVMBindingException(string message, Exception ex) : base(message, ex) { }
    }
}
