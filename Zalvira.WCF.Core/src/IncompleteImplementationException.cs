/*
 * Exception type that CoreResult reports through its IncompleteImplementation flag.
 */
using System;

namespace Zalvira.WCF.Core
{
    public class IncompleteImplementationException : Exception
    {
        public IncompleteImplementationException()
        {
        }
    }
}
