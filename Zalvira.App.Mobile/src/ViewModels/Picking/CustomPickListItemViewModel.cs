/*
 * Wraps an Order as a row the user can toggle. IsSelected changes only through
 * ToggleSelectionCommand and only while IsSelectable is true. Otherwise the command vibrates and
 * shows SelectableReason.
 */
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    public class CustomPickListItemViewModel : ViewModel
    {
        private readonly IPresentationService presentationService;

        private bool _IsSelected;
        private string _SelectableReason;
        private bool _IsSelectable = true;

        public CustomPickListItemViewModel(Order order, IPresentationService presentationService)
        {
            this.Order = order ?? throw new ArgumentNullException(nameof(order));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));

            ToggleSelectionCommand = new AsyncCommand(this.ToggleSelectionCommandExecuteAsync);
        }

        public Order Order { get; }
        /// <summary>
        /// The setter is private, so outside code reads the selection but changes it only through
        /// the command.
        /// </summary>
        public bool IsSelected { get { return _IsSelected; } private set { SetProperty(ref _IsSelected, value, nameof(IsSelected)); } }
        public bool IsSelectable { get { return this._IsSelectable; } set { this.SetProperty(ref this._IsSelectable, value, nameof(IsSelectable)); } }
        public string SelectableReason { get { return this._SelectableReason; } set { this.SetProperty(ref this._SelectableReason, value, nameof(SelectableReason)); } }

        public AsyncCommand ToggleSelectionCommand { get; }

        private async Task ToggleSelectionCommandExecuteAsync()
        {
            if (this.IsSelectable)
            {
                this.IsSelected = !this.IsSelected;

                // Haptic feedback fires only on selecting, not on deselecting, and device APIs are
                // used only once App.IsInitialized is true.
                if (this.IsSelected &&  App.IsInitialized)
                {
                    HapticFeedback.Perform(HapticFeedbackType.LongPress);
                }
            }
            else
            {
                if (App.IsInitialized)
                {
                    Vibration.Vibrate(300);
                }
                // SelectableReason should be set by whoever clears IsSelectable, since it is the
                // only explanation shown.
                await this.presentationService.ShowAlertAsync(this.SelectableReason);
            }
        }
    }
}
