/*
 * Gives BusinessObject its PropertyChanged event, backed by the non-serialized _PropertyChanged
 * field in another part of the class, plus helpers that raise it. The add accessor skips a handler
 * that is already subscribed. The NotifyPropertyChanged overloads raise the event with plain,
 * child-property or old-and-new-value arguments. HandlePropertyChanged re-raises an event received
 * from another object with its original sender. Three PropertyChanged/PropertyChanging argument
 * subclasses carry the extra data.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Zalvira.Biz.Core 
{
    /// <summary>
    /// Object stereotype defines an instantiatiable business object with support for validations and business rules.
    /// </summary>
    /// <remarks>
    /// This class also provides a set of convenient methods which can be used to hook up from the UI to let users know of validations and
    /// business rule violations.
    /// </remarks>
    public partial class BusinessObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Delegate equality means the same method on the same target is added only once.
                // Subscribing a handler twice leaves one entry, so a single removal fully
                // unsubscribes it.
                if (_PropertyChanged == null || !_PropertyChanged.GetInvocationList().Contains(value))
                {
                    _PropertyChanged += value;
                }
            }
            remove
            {
                _PropertyChanged -= value;
            }
        }

        public void NotifyPropertyChanged(object sender, string propertyName)
        {
            if (_PropertyChanged != null)
            {
                _PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void NotifyPropertyChanged(object sender, string propertyName, string childPropertyName)
        {
            if (_PropertyChanged != null)
            {
                _PropertyChanged(sender, new PropertyChildChangedEventArgs(propertyName, childPropertyName));
            }
        }

        public void NotifyPropertyChanged(object sender, string propertyName, object previousValue, object newValue)
        {
            if (_PropertyChanged != null)
            {
                _PropertyChanged(sender, new PropertyValueChangedEventArgs(propertyName, previousValue, newValue));
            }
        }

        /// <summary>
        /// Has the signature of a PropertyChangedEventHandler, so it can be subscribed to another
        /// object's event to pass that object's notifications on through this one.
        /// </summary>
        public void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_PropertyChanged != null)
            {
                _PropertyChanged(sender, e);
            }
        }
    }

    public class PropertyChildChangedEventArgs : PropertyChangedEventArgs
    {
        public string ChildPropertyName { get; set; }

        public PropertyChildChangedEventArgs(string propertyName, string childPropertyName) : base(propertyName)
        {
            ChildPropertyName = childPropertyName;
        }
    }

    public class PropertyValueChangedEventArgs : PropertyChangedEventArgs
    {
        public object OldValue { get; set; }
        public object NewValue { get; set; }

        public PropertyValueChangedEventArgs(string propertyName, object oldValue, object newValue) : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    /// <summary>
    /// Outside this assembly only Cancel can be set; CurrentValue and NewValue have internal
    /// setters.
    /// </summary>
    public class CancellablePropertyChangingEventArgs : PropertyChangingEventArgs
    {
        public object CurrentValue { get; internal set; }
        public object NewValue { get; internal set; }
        public bool Cancel { get; set; }

        public CancellablePropertyChangingEventArgs(string propertyName, object currentValue, object newValue) : base(propertyName)
        {
            CurrentValue = currentValue;
            NewValue = newValue;
        }
    }

}
