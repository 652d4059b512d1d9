/*
 * Base class for data objects that combines change notification, cancellable pre-change
 * notification, DataAnnotations validation and a HasChanges dirty flag. Property setters are meant
 * to go through SetProperty, which compares values, raises PropertyChanging so a handler can
 * cancel, may set HasChanges, stores the value, then raises PropertyChanged;
 * SetPropertyAndValidate adds validation after a stored change. Validation results are kept per
 * property name in one dictionary, which HasErrors, GetErrors and ErrorsChanged all work from.
 * Data contract known types are every type that Types.GetDerivedTypes returns for Poco.
 */
using Zalvira.Biz.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Zalvira.WCF.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType("GetKnownTypes")]

    public class Poco : Neatobject, INotifyPropertyChanged, INotifyDataErrorInfo
    {
        /// <summary>
        /// Both handler fields are excluded from [Serializable] serialization, so subscribers do
        /// not travel with the object.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged;
        [NonSerialized]
        private PropertyChangingEventHandler _PropertyChanging;

        /// <summary>
        /// Maps a property name to its failing messages; a key exists only while that property's
        /// last validation failed.
        /// </summary>
        private Dictionary<string, ICollection<string>> validationErrors = new Dictionary<string, ICollection<string>>();

        /// <summary>
        /// Data contract deserialization runs neither constructors nor field initializers, so
        /// without this the dictionary would be null after deserializing.
        /// </summary>
        [OnDeserializing]
        private void InitializeValidationErrorsOnDeserializing(StreamingContext context)
        {
            this.validationErrors = new Dictionary<string, ICollection<string>>();
        }

        public static Type[] GetKnownTypes()
        {
            // Lets the serializer accept instances of these subclasses wherever a Poco is
            // declared.
            return Types.GetDerivedTypes<Poco>().ToArray();
        }

        public Poco(bool initializeDefaultValues = true)
        {
            // Passing false skips default-value initialization whatever
            // ShouldInitializeDefaultValues returns.
            if (initializeDefaultValues && this.ShouldInitializeDefaultValues())
            {
                this.InitializePropertyDefaultValues();
            }
        }

        
        /// <summary>
        /// Copies each public, writable instance property of this object's runtime type, reading it
        /// from source with the same PropertyInfo, so source must have those properties. Values go
        /// through the setters, so SetProperty notifications fire. Returns null when this is not a
        /// T.
        /// </summary>
        public virtual T Sync<T>(object source) where T : Poco
        {
            foreach (System.Reflection.PropertyInfo p in this.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (p.CanWrite)
                {
                    object value = p.GetValue(source);
                    p.SetValue(this, value);
                }
            }
            return this as T;
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // A handler already in the invocation list is not added again, so subscribing
                // twice still gives one call per change.
                if (this._PropertyChanged == null || !this._PropertyChanged.GetInvocationList().Contains(value))
                {
                    this._PropertyChanged += value;
                }

            }
            remove
            {
                this._PropertyChanged -= value;
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            this.NotifyPropertyChanged(this, propertyName);
        }

        public void NotifyPropertyChanged(object sender, string propertyName)
        {
            this.NotifyPropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            this.NotifyPropertyChanged(this, propertyName);
        }

        /// <summary>
        /// The sender is passed through, so a change can be raised on behalf of another object.
        /// </summary>
        public void NotifyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this._PropertyChanged != null)
            {
                this._PropertyChanged(sender, e);
            }
        }

        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                if (this._PropertyChanging == null ||
                    this._PropertyChanging.GetInvocationList().Contains(value) == false)
                {
                    this._PropertyChanging += value;
                }
            }
            remove
            {
                this._PropertyChanging -= value;
            }
        }

        /// <summary>
        /// The args are created and returned even with no subscribers; the caller reads Cancel as
        /// handlers left it.
        /// </summary>
        public CancellablePropertyChangingEventArgs NotifyPropertyChanging(object sender, string propertyName, object oldValue, object newValue)
        {
            CancellablePropertyChangingEventArgs cancellablePropertyChangingEventArgs = new CancellablePropertyChangingEventArgs(propertyName, oldValue, newValue);
            if (this._PropertyChanging != null)
            {
                this._PropertyChanging(sender, cancellablePropertyChangingEventArgs);
            }
            return cancellablePropertyChangingEventArgs;
        }
        #endregion

        #region Validation
        #region INotifyDataErrorInfo
        public bool HasErrors
        {
            get
            {
                // OnDeserializing refills the dictionary; this guards an instance made without it.
                if (this.validationErrors == null)
                {
                    return false;
                }
                if (this.validationErrors.Count == 0)
                {
                    return false;
                }
                foreach (KeyValuePair<string, ICollection<string>> item in validationErrors)
                {
                    foreach (string msg in item.Value)
                    {
                        // Messages starting with "Warning:" are stored like errors but do not
                        // count: a property whose only message is "Warning: x" leaves HasErrors
                        // false.
                        if (!msg.StartsWith("Warning:"))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            // Returns null, not an empty list, for a null or empty name or a property with no
            // entry.
            if (string.IsNullOrEmpty(propertyName) || !this.validationErrors.ContainsKey(propertyName))
            {
                return null;
            }

            return this.validationErrors[propertyName];
        }

        /// <summary>
        /// Returns the dictionary this class writes to, so callers see later changes and their
        /// edits affect HasErrors.
        /// </summary>
        public IDictionary<string, ICollection<string>> GetErrors()
        {
            return this.validationErrors;
        }

        private void NotifyErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
        #endregion
        
        /// <summary>
        /// Unlike HasErrors, this returns false for a property with only warning messages, because
        /// any entry counts.
        /// </summary>
        public bool ValidateProperty(string propertyName)
        {
            this.ValidateProperty(propertyName, (GetType().GetProperty(propertyName).GetValue(this)));
            return !this.validationErrors.ContainsKey(propertyName);
        }
        


        protected void ValidateProperty(string propertyName, object value)
        {
            ValidationContext validationContext = new ValidationContext(this, null, null)
            {
                MemberName = propertyName
            };

            // Removing first means a property that now passes ends with no key, and lets Add below
            // succeed for one that fails again.
            if (this.validationErrors.ContainsKey(propertyName)) { this.validationErrors.Remove(propertyName); }

            List<ValidationResult> validationResults = new List<ValidationResult>();

            if (!Validator.TryValidateProperty(value, validationContext, validationResults))
            {
                validationErrors.Add(propertyName, validationResults.Select(vr => vr.ErrorMessage).ToList());
            }
            // ErrorsChanged is raised after every validation, whether or not the result changed.
            NotifyErrorsChanged(propertyName);
        }

        public bool ValidateProperties()
        {
            // GetProperties with no flags returns public instance and static properties; each is
            // validated with its current value. The result uses HasErrors, so warnings alone do
            // not fail it.
            PropertyInfo[] properties = this.GetType().GetProperties();
            foreach (PropertyInfo prop in properties)
            {
                this.ValidateProperty(prop.Name, prop.GetValue(this));
            }
            return !HasErrors;
        }

        #endregion

        #region Property Change Methods
        public virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {

            // An equal value returns false with no notifications at all.
            if (object.Equals(storage, value))
            {
                return false;
            }
            CancellablePropertyChangingEventArgs changingEventArgs = this.NotifyPropertyChanging(this, propertyName, storage, value);

            if (!changingEventArgs.Cancel)
            {
                PropertyInfo property = this.GetProperty(propertyName);

                // HasChanges is set only when the property's SetHasChangesFlagOnChange is true,
                // the old value is not null and the new value differs from the property's default.
                // For an int with default 0, going from 0 to 5 sets it, while going from 5 to 0
                // does not; nothing here ever sets it back to false.
                bool flagHasChangedOnChange = property.SetHasChangesFlagOnChange();
                bool storageHasValue = storage != null;
                bool valueIsDefaultValue = object.Equals(property.GetDefaultValue(), value);

                /*    Category type comes back as 0 and we are trying to set up from 0 to 0 and that is showing as a change to HasChanges is getting set to true
                 *    SetHasChangesFlagOnChange(property)    - we check to see if HasChanges isn't marked as true
                 *    storageHasValue                        - is the new value HasChanges is being set to anything but default/null
                 *    valueIsDefaultValue                       - if the new value HasChanges is being set to is the default value
                 *    The above two cases could be problems with things that are by default true if they have a default attribute of 0 or some other way of just defaulting the value - in this case we probably need to change the base
                 */
                if (flagHasChangedOnChange && storageHasValue && !valueIsDefaultValue)
                {
                    this.HasChanges = true;
                }

                storage = value;

                this.NotifyPropertyChanged(this, propertyName);

                return true;
            }
            // On cancel the stored value is unchanged, yet PropertyChanged is still raised so
            // listeners can re-read the old value.
            this.NotifyPropertyChanged(this, propertyName);

            return false;
        }

        protected bool SetPropertyAndValidate<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Validation runs only when a value was stored; equal or cancelled sets keep the
            // earlier errors.
            if (this.SetProperty<T>(ref storage, value, propertyName))
            {
                this.ValidateProperty(propertyName, value);
                return true;
            }
            return false;
        }
        #endregion

        #region HasChanges
        private bool _HasChanges;
        /// <summary>
        /// Travels with data contract serialization but is left out of XML and Json.NET
        /// serialization. The setter raises PropertyChanged on every assignment, even of the same
        /// value.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        [DataMember]
        public virtual bool HasChanges
        {
            get
            {
                return this._HasChanges;
            }
            set
            {
                this._HasChanges = value;
                this.NotifyPropertyChanged(this, "HasChanges");
            }
        }
        #endregion

    }
}
