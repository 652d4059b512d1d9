/*
 * Carries an exception to event handlers; both constructors store the given exception, unchanged,
 * in the settable Exception property.
 */
using System;

namespace Zalvira.Biz.Common
{
    public class ExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; set; }

        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public ExceptionEventArgs(UserDisplayedException exception)
        {
            Exception = exception;
        }
    }
}
