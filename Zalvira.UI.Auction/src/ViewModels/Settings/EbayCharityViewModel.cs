/*
 * Lets the user view, replace or clear the charity ID kept by the auction service. On load it
 * fetches the current ID and shows placeholder text when the service returns null or empty. Save
 * and clear each call the service and report the outcome in an alert. A true result closes the
 * dialog, a false result leaves it open, and any exception shows an alert and closes it. Every
 * close here passes false, so callers never see these closes as canceled.
 */
namespace Zalvira.UI.Auction.ViewModels.Settings
{
    using Commands;
    using Zalvira.UI.ViewModels;
    using Zalvira.WCF.Auction;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Settings view model for setting the ebay charity ID.
    /// </summary>
    public class EbayCharityViewModel : DialogViewModel
    {
        #region Fields
        /// <summary>
        /// Used for loading, saving and clearing the ID; the constructor rejects null.
        /// </summary>
        private readonly IAuctionServiceClient serviceClient;
        /// <summary>
        /// Shows the alerts that report each outcome.
        /// </summary>
        private readonly IPresentation presentation;

        private string _NewCharityID;
        private string _CurrentCharityID;
        #endregion
        #region Properties

        /// <summary>
        /// Dialog title.
        /// </summary>
        public override string DialogTitle { get { return "Set Ebay Charity ID"; } }

        /// <summary>
        /// The new charity ID to set the Ebay Auctions to.
        /// </summary>
        public string NewCharityID
        {
            get { return _NewCharityID; }
            set { SetProperty(ref _NewCharityID, value); }
        }

        /// <summary>
        /// The current charity ID in place for Ebay.
        /// </summary>
        public string CurrentCharityID
        {
            get { return _CurrentCharityID; }
            set { SetProperty(ref _CurrentCharityID, value); }
        }

        /// <summary>
        /// Command to save the new charity ID.
        /// </summary>
        public AsyncCommand SaveCommand { get; }

        /// <summary>
        /// Command to clear the charity ID.
        /// </summary>
        public AsyncCommand ClearCommand { get; }
        #endregion

        /// <summary>
        /// Creates a new <see cref="EbayCharityViewModel"/>.
        /// </summary>
        /// <param name="serviceClient">The service client for auction services.</param>
        /// <param name="presentation">Navigation and UI tools.</param>
        public EbayCharityViewModel(IAuctionServiceClient serviceClient, IPresentation presentation)
        {
            this.serviceClient = serviceClient ?? throw new ArgumentNullException(nameof(serviceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

            // Save can run only while NewCharityID has text, so a null or empty ID is never sent.
            // Clear takes no input and has no condition.
            SaveCommand = new AsyncCommand(SaveCommandExecute, () => !string.IsNullOrEmpty(NewCharityID));
            ClearCommand = new AsyncCommand(ClearCommandExecute);
        }

        /// <summary>
        /// Runs under a busy hold so the view can show progress while the service call is pending.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            try
            {

                using (new BusyHold(this))
                {
                    CurrentCharityID = await serviceClient.GetEbayCharityIDAsync();

                    // After this step CurrentCharityID may be display text rather than a real ID,
                    // so read it only for display.
                    if (string.IsNullOrEmpty(CurrentCharityID))
                    {
                        CurrentCharityID = "Charity ID not set";
                    }
                }
            }
            catch (Exception)
            {
                // Any load failure ends the dialog, because there is no current value to show
                // alongside the edit.
                await presentation.ShowAlertAsync("An error has occurred retrieving the current charity settings. Please contact support.");
                OnCloseDialogRequest(false);
            }
        }

        private async Task SaveCommandExecute()
        {
            try
            {
                // A false result keeps the dialog open with NewCharityID unchanged, so the user
                // can retry or edit it.
                if (await serviceClient.SetEbayCharityID(NewCharityID))
                {
                    await presentation.ShowAlertAsync("Ebay Auction charity ID has been updated!");
                    OnCloseDialogRequest(false);
                }
                else
                {
                    await presentation.ShowAlertAsync("The new charity ID was not saved successfully. If the issue persists, please contact support.");
                }
            }
            catch (Exception)
            {
                await presentation.ShowAlertAsync("An error has occurred retrieving the current charity settings. Please contact support.");
                OnCloseDialogRequest(false);
            }
        }

        private async Task ClearCommandExecute()
        {
            try
            {
                // The same pattern as save: true closes the dialog, false keeps it open and
                // alerts, and an exception alerts and closes.
                if (await serviceClient.ClearEbayCharityID())
                {
                    await presentation.ShowAlertAsync("Ebay Auction charity ID has been cleared!");
                    OnCloseDialogRequest(false);
                }
                else
                {
                    await presentation.ShowAlertAsync("Unable to clear the current charityID. If the issue persists, please contact support.");
                }
            }
            catch (Exception)
            {
                await presentation.ShowAlertAsync("An error has occurred retrieving the current charity settings. Please contact support.");
                OnCloseDialogRequest(false);
            }
        }
    }
}
