using System;

namespace Zalvira.Biz.Core
{
    /// <summary>
    /// Raised by BusinessObject.AddErrorMessage with the messages collected so far.
    /// </summary>
    public delegate void BizRuleViolationEventHandler(object sender, BizRuleArgs e);

    public class BizRuleArgs : EventArgs
    {
        public string Message { get; }

        public BizRuleArgs(string message)
        {
            Message = message;
        }
    }
}
