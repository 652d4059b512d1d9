/*
 * Holds one guided attribute selection for data binding: an identifier, a name, a required flag,
 * up to three choices and the value the user picked. Only SelectedValue raises PropertyChanged,
 * through SetProperty; the other settable properties are plain auto-properties that raise no
 * notification. The Display flags are computed on each read from whether the choices are null.
 */
using System;
using System.Runtime.CompilerServices;  // Used for CallerMemberName property
using System.ComponentModel;            // Used for Property Changed

namespace Zalvira.TP.SellHound
{
    /// <summary>
    /// The GuidedAttributeSelectionModel is a wrapper around the GuidedAttributeSelection, allowing the application to maintain state based on the user's selections
    /// </summary>
    public class GuidedAttributeSelectionModel : INotifyPropertyChanged
    {
        private string _SelectedValue;

        #region Bindable Properties
        public int ID { get; set; } 
        public string Name { get; set; }
        public bool Required { get; set; }
        public GuidedAttributeChoice FirstChoice { get; set; }
        public GuidedAttributeChoice SecondChoice { get; set; }
        public GuidedAttributeChoice ThirdChoice { get; set; }
        public string SelectedValue
        {
            get
            {
                return _SelectedValue;
            }
            set
            {
                SetProperty(ref _SelectedValue, value);
            }
        }
        public bool DisplayModel
        {
            get
            {
                // True when at least one choice is set: with only ThirdChoice assigned it is true,
                // and with all three null it is false.
                return (FirstChoice != null) || (SecondChoice != null) || (ThirdChoice != null);
            }
        }
        public bool DisplayFirstChoice
        {
            get { return FirstChoice != null; }
        }
        public bool DisplaySecondChoice
        {
            get { return SecondChoice != null; }
        }
        public bool DisplayThirdChoice
        {
            get { return ThirdChoice != null; }
        }
        #endregion

        #region Property Changed
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // The static Equals handles null on either side, so assigning the same string twice
            // raises the event only once, and the false result tells the caller nothing changed.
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
