namespace Zalvira.UI.Auction.ViewModels.Settings
{
    using Commands;
    using Zalvira.UI.ViewModels;

    /// <summary>
    /// View model for entering credentials into a login dialog.
    /// </summary>
    public class CredentialsViewModel : DialogViewModel<(string Username, string Password)>
    {
        #region Fields
        #endregion
        #region Properties
        /// <inheritdoc/>
        public override string DialogTitle => "Get Credentials";

        /// <summary>
        /// Gets or sets the Username of the local user.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the Password of the local user.
        /// </summary>
        public string Password { get; set; }
        #endregion

        public void Close()
        {
            // The entered values are returned with the not-canceled flag set.
            OnCloseDialogRequest(false, (Username, Password));
        }

        public void Cancel()
        {
            // Cancel still hands back the entered values, so callers must look at the canceled
            // flag before using them.
            OnCloseDialogRequest(true, (Username, Password));
        }
    }
}
