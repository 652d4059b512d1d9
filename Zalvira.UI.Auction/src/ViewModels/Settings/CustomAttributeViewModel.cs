namespace Zalvira.UI.Auction.ViewModels.Settings
{
    using Commands;
    using Zalvira.UI.ViewModels;
    using Zalvira.WCF.Auction.Biz;
    using System;
    using System.Windows.Input;

    /// <summary>
    /// The view model for managing a custom attribute.
    /// </summary>
    public class CustomAttributeViewModel : DialogViewModel<CustomAttribute>
    {
        #region Fields
        #endregion
        #region Properties

        /// <summary>
        /// The dialog title.
        /// </summary>
        public override string DialogTitle { get { return "Custom Attribute"; } }

        /// <summary>
        /// The <see cref="CustomAttribute"/> entity that's has bindings.
        /// </summary>
        public CustomAttribute CustomAttribute { get; private set; }

        /// <summary>
        /// Command to save the attribute.
        /// </summary>
        public ICommand SaveCommand { get; }

        /// <summary>
        /// Command to cancel.
        /// </summary>
        public ICommand CancelCommand { get; }
        #endregion

        /// <summary>
        ///  Creates a new <see cref="CustomAttributeViewModel"/>.
        /// </summary>
        /// <param name="customAttribute">The attribute to work on.</param>
        public CustomAttributeViewModel(CustomAttribute customAttribute)
        {
            // The same instance is bound and returned, so edits change the caller's object in
            // place.
            CustomAttribute = customAttribute ?? throw new ArgumentNullException(nameof(customAttribute));

            SaveCommand = new RelayCommand(SaveCommandExecute);
            CancelCommand = new RelayCommand(CancelCommandExecute);
        }

        private void SaveCommandExecute(object obj)
        {
            // Save closes the dialog and returns the same instance that was edited.
            OnCloseDialogRequest(false, CustomAttribute);
        }

        private void CancelCommandExecute(object obj)
        {
            // Cancel returns the same instance too, with any edits already applied to it; nothing
            // rolls them back.
            OnCloseDialogRequest(true, CustomAttribute);
        }
    }
}
