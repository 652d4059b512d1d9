using System;

namespace Zalvira.Biz.Core 
{
    public partial class BusinessObject
    {
        /// <summary>
        /// Property which can be used in the UI to get the validation message.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string BusinessRuleViolationNullMessage
        {
            get
            {
                // Unlike BusinessRuleViolationMessage, a blank message gives null here.
                if (!string.IsNullOrWhiteSpace(_BusinessRuleViolationMessage))
                {
                    return _BusinessRuleViolationMessage.Trim();
                }

                return null;
            }
        }

        /// <summary>
        /// Property which can be used in the UI to get the validation message.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string BusinessRuleViolationMessage
        {
            get
            {
                if (_BusinessRuleViolationMessage != null)
                {
                    return _BusinessRuleViolationMessage.Trim();
                }

                return string.Empty;
            }
            private set
            {
                // Trimming drops the line break left after a removal at either end.
                _BusinessRuleViolationMessage = value.Trim();

                // The three dependent properties change together, so all three are raised.
                NotifyPropertyChanged(this, "BusinessRuleViolationMessage");
                NotifyPropertyChanged(this, "BusinessRuleViolationNullMessage");
                NotifyPropertyChanged(this, "HasBusinessRuleViolation");
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool HasBusinessRuleViolation
        {
            get { return (!string.IsNullOrWhiteSpace(BusinessRuleViolationMessage)); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool HasBusinessRulesPassed
        {
            get { return (string.IsNullOrWhiteSpace(BusinessRuleViolationMessage)); }
        }

        /// <summary>
        /// Public method which is used to raise the BizRuleViolation event.
        /// </summary>
        /// <remarks>
        /// This is convenient for UI developers to hook up to this event.
        /// </remarks>
        /// <param name="Message">Message which should be displayed to the user.</param>
        public void AddErrorMessage(string Message)
        {
            // Messages already contained, even as part of a longer message, are not added again; a
            // new one goes on its own line.
            if (!BusinessRuleViolationMessage.Contains(Message) && BusinessRuleViolationMessage.Length > 0)
            {
                BusinessRuleViolationMessage = BusinessRuleViolationMessage + "\r\n" + Message;
            }
            else if (!BusinessRuleViolationMessage.Contains(Message))
            {
                BusinessRuleViolationMessage += Message;
            }

            // The event is raised even when the message was a duplicate.
            if (BizRuleViolation != null)
            {
                BizRuleViolation(this, new BizRuleArgs(BusinessRuleViolationMessage));
            }
        }

        public void RemoveErrorMessage(string Message)
        {
            // Removal is by text, so removing a message also cuts it from any longer message that
            // contains it; the line break between messages stays.
            if (Message != string.Empty)
            {
                BusinessRuleViolationMessage = BusinessRuleViolationMessage.Replace(Message, string.Empty);
            }
        }
    }

}
