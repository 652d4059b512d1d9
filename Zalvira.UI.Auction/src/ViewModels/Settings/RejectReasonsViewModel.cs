/*
 * Shows the organization's reject reasons, optionally hiding disabled ones, and opens
 * RejectReasonEditViewModel dialogs to add or edit them. RefreshAsync replaces the whole list from
 * the service after the first load and after every uncanceled dialog. It also subscribes to each
 * item's PropertyChanged, so flipping Enabled on an item, as the edit dialog does on the selected
 * one, recomputes the visible list at once.
 */
using System.ComponentModel;
using System.Collections.Generic;
using Zalvira.UI.Commands;
using System.Threading.Tasks;
using Zalvira.WCF.Auction;
using System.Linq;
using Zalvira.UI.ViewModels;
using MoreLinq;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class RejectReasonsViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentation presentation;

        public IReadOnlyList<RejectReason> RejectReasons { get; private set; }

        public IReadOnlyList<RejectReason> DisplayedRejectReasons
        {
            get
            {
                
                // Null until the first load finishes. Each read builds a new filtered list: with
                // three reasons, one of them disabled, and DisplayAllRejectReasons false, two are
                // returned; with the flag true, all three are.
                return this.RejectReasons?.Where(i => i.Enabled || DisplayAllRejectReasons)
                                          .ToList();
            }
        }
        
        private bool _DisplayAllRejectReasons;
        public bool DisplayAllRejectReasons
        {
            get { return _DisplayAllRejectReasons; }
            set 
            {
                this.SetProperty(ref _DisplayAllRejectReasons, value);
                // The filtered list depends on this flag, so its binding has to be told
                // separately.
                NotifyPropertyChanged(nameof(DisplayedRejectReasons)); 
            }
        }
        
        /// <summary>
        /// Get/set the SelectedRejectReason.
        /// </summary>
        public RejectReason SelectedRejectReason { get; set; }
        public AsyncCommand AddRejectReason { get; }
        public AsyncCommand EditRejectReason { get; }
        
        public RelayCommand ToggleShowAllItems { get; }

        public RejectReasonsViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new System.ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new System.ArgumentNullException(nameof(presentation));
            AddRejectReason = new AsyncCommand(AddRejectReasonExecuteAsync);
            EditRejectReason = new AsyncCommand(EditRejectReasonExecuteAsync);
            ToggleShowAllItems = new RelayCommand(() => DisplayAllRejectReasons = !DisplayAllRejectReasons);
        }

        /// <summary>
        /// Load all reject reasons
        /// </summary>
        public async Task LoadAsync()
        {
            await RefreshAsync();
        }
        private async Task RefreshAsync()
        {
            using (new ViewModel.BusyHold(this))
            {
                RejectReasons = await this.auctionServiceClient.GetRejectReasonsAsync();
                // Each item gets the handler, so a change to its Enabled reapplies the filter
                // without reloading from the service.
                MoreEnumerable.ForEach(RejectReasons, i =>
                {
                    i.PropertyChanged += RefreshEnabledRejectReasons;
                });
                
                NotifyPropertyChanged(nameof(RejectReasons));
                NotifyPropertyChanged(nameof(DisplayedRejectReasons));
            }
        }

        async Task AddRejectReasonExecuteAsync()
        {
            // The new record starts with IsDefect and Enabled true and its RecycleReasonID left at
            // the default. The result is read straight away without awaiting the dialog, and only
            // an uncanceled result triggers a reload.
            var ret = presentation.ShowViewModel<RejectReasonEditViewModel, RejectReason>(
                new object[]{
                    new RejectReason(){IsDefect = true, Enabled = true},
                    this.auctionServiceClient});
            if(!ret.WasCanceled)
            {
                await RefreshAsync();
            }
        }
        async Task EditRejectReasonExecuteAsync()
        {
            if(this.SelectedRejectReason == null) 
                return;

            // The selected item itself is passed, not a copy, which lets the dialog's Enabled
            // changes reach this list live.
            var ret = presentation.ShowViewModel<RejectReasonEditViewModel, RejectReason>(
                new object[]{
                    this.SelectedRejectReason,
                    this.auctionServiceClient});
            if(!ret.WasCanceled)
            {
                await RefreshAsync();
            }
        }

        private void RefreshEnabledRejectReasons(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other properties on an item leave the filtered list as it is.
            if(e.PropertyName == nameof(RejectReason.Enabled))
            {
                NotifyPropertyChanged(nameof(DisplayedRejectReasons));
            }
        }
    }
}
