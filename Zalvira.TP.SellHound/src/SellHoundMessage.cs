using System;
using System.Runtime.Serialization;     // Required for the Data Member attribute, which isn't strictly required, but makes for cleaner code rather than following the Microsoft Azure recommendations as located here: https://docs.microsoft.com/en-us/xamarin/xamarin-forms/data-cloud/azure/data-data-tables
using System.Runtime.CompilerServices;  // Used for CallerMemberName property
using System.ComponentModel;            // Used for Property Changed

namespace Zalvira.TP.SellHound
{
    /// <summary>
    /// The SellHoundMessage (SHMessage) is used to control the interaction between the User/Client/Requestor and the Advisor/Agent/Mentor
    /// There is no message list because the Zalvira.TP.MentorConnect code manages the client connection
    /// </summary>
    public class SellHoundMessage : INotifyPropertyChanged
    {
        private string _Message;
        private string _Sender;
        private DateTime _DateRecorded;

        #region Bindable Properties
        [DataMember]
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                SetProperty(ref _Message, value);
            }
        }
        
        [DataMember]
        public string Sender
        {
            get
            {
                return _Sender;
            }
            set
            {
                // Null or empty falls back to the default expert name, so an assigned Sender is
                // never empty. Whitespace is kept as given. Until it is set, as after the
                // parameterless constructor, the field stays null.
                if (String.IsNullOrEmpty(value))
                {
                    SetProperty(ref _Sender, "SellHound Expert");
                }
                else
                {
                    SetProperty(ref _Sender, value);
                }
            }
        }

        [DataMember]
        public DateTime DateRecorded
        {
            get
            {
                return _DateRecorded;
            }
            // DateTime equality compares ticks only, so a value differing just in Kind is not
            // stored and raises no notification.
            set
            {
                SetProperty(ref _DateRecorded, value);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Assigns through the setters, so a null or empty sender gets the default name. Each
        /// assignment raises PropertyChanged, though no handler can be attached yet.
        /// </summary>
        public SellHoundMessage(string message, string sender, DateTime dateRecorded)
        {
            Message = message;
            Sender = sender;
            DateRecorded = dateRecorded;
        }
        public SellHoundMessage()
        {
        }
        #endregion

        #region Property Changed
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Skips both the store and the notification when Equals reports no change. Returns true
        /// only when the value was replaced.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }
            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        protected void NotifyPropertyChanged(String propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
