/*
 * Edits one reject reason in a dialog and saves it through the auction service. Reason and
 * IsDefect are copied into local properties, but Enabled writes straight through to the passed-in
 * object, so anyone holding that object sees the change before saving. undo_Enabled keeps the
 * starting value so that Cancel can put it back. Save sends a fresh RejectReason built from the
 * local values and the original's RecycleReasonID, and returns the service's record as the dialog
 * result.
 */
using System.Threading.Tasks;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class RejectReasonEditViewModel : DialogViewModel<RejectReason>
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly RejectReason originalRejectReason;
        private readonly bool undo_Enabled;
        public override string DialogTitle => "Edit Reject Reason";

        public string Reason { get; set; }
        public bool IsDefect { get; set; }
        private bool _Enabled;
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                this.SetProperty(ref this._Enabled, value);
                // This also runs from the constructor, where it writes the object's own value back
                // to it.
                this.originalRejectReason.Enabled = value;
            }
        }
        public AsyncCommand SaveCommand { get; }
        public RelayCommand CancelCommand { get; }

        public RejectReasonEditViewModel(RejectReason rejectReason, IAuctionServiceClient auctionServiceClient)
        {
            this.originalRejectReason = rejectReason;
            this.Reason = rejectReason.Reason;
            this.IsDefect = rejectReason.IsDefect;
            this.Enabled = rejectReason.Enabled;
            this.undo_Enabled = rejectReason.Enabled;
            this.auctionServiceClient = auctionServiceClient ?? throw new System.ArgumentNullException(nameof(auctionServiceClient));
            SaveCommand = new AsyncCommand(SaveCommandExecuteAsync);
            CancelCommand = new RelayCommand(CancelCommandExecute);
        }
        async Task SaveCommandExecuteAsync()
        {
            RejectReason newRecord = await this.auctionServiceClient.UpdateRejectReasonAsync(new RejectReason
            {
                RecycleReasonID = this.originalRejectReason.RecycleReasonID,
                Reason = this.Reason,
                IsDefect = this.IsDefect,
                Enabled = this.Enabled
            });
            OnCloseDialogRequest(wasCanceled: false, newRecord);
        }

        private void CancelCommandExecute(object param)
        {
            // Restores only Enabled, because Reason and IsDefect were never written to the
            // original, so nothing else needs undoing.
            this.originalRejectReason.Enabled = undo_Enabled;
            OnCloseDialogRequest(wasCanceled: true, null);
        }
    }
}
