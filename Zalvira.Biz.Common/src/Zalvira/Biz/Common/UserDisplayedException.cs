using System;

namespace Zalvira.Biz.Common
{
    /// <summary>
    /// An exception whose message is meant to be shown to the user as it is.
    /// </summary>
    public class UserDisplayedException : Exception
    {
        public UserDisplayedException(string message) : base(message) { }

        public UserDisplayedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
