/*
 * Event arguments carrying a ResponseMessage, set by the constructor and replaceable afterwards.
 */
using System;

namespace Zalvira.WCF.Core
{
    public class ResponseMessageEventArgs : EventArgs
    {
        public ResponseMessage Message { get; set; }

        public ResponseMessageEventArgs(ResponseMessage value)
        {
            Message = value;
        }
    }
}
