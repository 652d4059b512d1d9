/*
 * A dialog view model that collects titles for the new items one existing item will be split into,
 * then asks the auction service to perform the split. Titles are added to ItemsToSplit in batches
 * by quantity and removed one at a time by selection. Splitting sends the original item and all
 * collected titles, prints a label for each returned item, shows an alert, and closes the dialog
 * with the returned items as its result.
 */
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.UI.Auction.ViewModels.Sorting;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Zalvira.UI.Auction.Models;

namespace Zalvira.UI.Auction.ViewModels.Sorting
{
    public class ItemSplitViewModel : DialogViewModel<List<Item>>, IAuctionServiceClientProvider
    {
        #region Private Fields

        private string _ItemTitle;
        /// <summary>
        /// Starts at 1 and is reset to 1 after each add, so a title is added once unless the user
        /// raises the count.
        /// </summary>
        private int _ItemQuantity = 1;
        private string _SelectedItemToSplit;

        private readonly Zalvira.WCF.Auction.Biz.Item initialItem;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly Zalvira.UI.Auction.Models.ILabelPrinter labelPrinter;
        private readonly IPresentation presentation;

        #endregion

        #region public properties

        #region commands

        public RelayCommand AddNewItemCommand { get; set; }
        public RelayCommand RemoveNewItemCommand { get; set; }
        public AsyncCommand SplitCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }

        #endregion

        public override string DialogTitle => "Split Item";

        [Required(ErrorMessage = "Required"),
        TitleValidation]
        public string ItemTitle
        {
            get { return _ItemTitle; }
            set { SetPropertyAndValidate(ref _ItemTitle, value); }
        }

        public int ItemQuantity
        {
            get { return _ItemQuantity; }
            set { SetPropertyAndValidate(ref _ItemQuantity, value); }
        }

        public string SelectedItemToSplit
        {
            get { return _SelectedItemToSplit; }
            set { SetProperty(ref _SelectedItemToSplit, value); }
        }

        public ObservableCollection<string> ItemsToSplit { get; set; }

        /// <summary>
        /// Exposes the injected client to satisfy IAuctionServiceClientProvider.
        /// </summary>
        public IAuctionServiceClient AuctionServiceClient => auctionServiceClient;

        #endregion

        public ItemSplitViewModel(Item initialItem,
            IAuctionServiceClient auctionServiceClient,
            ILabelPrinter labelPrinter,
            IPresentation presentation)
        {
            this.initialItem = initialItem ?? throw new ArgumentNullException(nameof(initialItem));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.labelPrinter = labelPrinter ?? throw new ArgumentNullException(nameof(labelPrinter));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

            ItemsToSplit = new ObservableCollection<string>();
            AddNewItemCommand = new RelayCommand(AddNewItemCommandExecute);
            RemoveNewItemCommand = new RelayCommand(RemoveNewItemCommandExecute);
            SplitCommand = new AsyncCommand(SplitCommandExecuteAsync, SplitCommandCanExecute);
            CancelCommand = new RelayCommand(CancelCommandExecute);
        }

        #region Private Methods

        public void AddNewItemCommandExecute(object param)
        {
            // Both fields are validated here because a field the user never edited has not passed
            // through its validating setter. For example, an untouched null title fails Required
            // and nothing is added.
            ValidateProperty(nameof(ItemTitle), ItemTitle);
            ValidateProperty(nameof(ItemQuantity), ItemQuantity);
            if (!ValidationPassed)
            {
                return;
            }

            // Adds the same title once per unit of quantity, so title "Box" with quantity 3 adds
            // three "Box" entries.
            for (int i = 0; i < ItemQuantity; i++)
            {
                ItemsToSplit.Add(ItemTitle);
            }

            // Resetting the title to empty would raise a Required error, so errors are cleared
            // afterwards to leave the form clean for the next entry.
            ItemTitle = string.Empty;
            ItemQuantity = 1;
            ClearValidationErrors();
        }

        private void RemoveNewItemCommandExecute(object param)
        {
            // Removes only the first matching string, so duplicates go one per invocation; a title
            // not in the list changes nothing.
            ItemsToSplit.Remove(SelectedItemToSplit);
        }

        private async Task SplitCommandExecuteAsync()
        {
            // Repeats the CanExecute check because the method can run without the command having
            // queried it.
            if (!SplitCommandCanExecute())
            {
                throw new InvalidOperationException("Split command cannot be executed.");
            }

            var resultItems = await auctionServiceClient.SplitItemAsync(initialItem, ItemsToSplit);

            // Labels print one at a time in the order returned; an exception stops the remaining
            // labels and skips the alert and close.
            foreach (var item in resultItems)
            {
                await labelPrinter.PrintItemLabelAsync(item);
            }

            await presentation.ShowAlertAsync($"The item has been split into {resultItems.Count} new items. Please destroy the original barcode {initialItem.Barcode} and attach the new barcodes to the individual items.");
            // Passes false with the new items, while cancel passes true with null.
            OnCloseDialogRequest(false, resultItems);
        }

        private bool SplitCommandCanExecute()
        {
            return ItemsToSplit.Count > 0;
        }

        private void CancelCommandExecute(object param)
        {
            OnCloseDialogRequest(true, null);
        }

        #endregion
    }
}
