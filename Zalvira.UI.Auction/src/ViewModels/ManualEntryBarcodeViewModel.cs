/*
 * Takes typed barcode text and routes it by kind. Enter trims the text, ignores blank input and
 * clears the box before dispatching. The text then goes to the container handler if it parses as a
 * container barcode, otherwise to the item handler if it parses as an item barcode, otherwise to
 * the plain-text handler. A null handler skips its kind. Text that no handler accepts is dropped,
 * and the box is already empty.
 */
using System;
using System.Threading.Tasks;
using Zalvira.Biz.Barcodes;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;

namespace Zalvira.UI.Auction.ViewModels
{
    /// <summary>
    /// A typed barcode box. Enter hands the text to the first handler that accepts it: a container
    /// barcode, an item barcode, then any other text. The sender passed on is this view model.
    /// </summary>
    public class ManualEntryBarcodeViewModel : ViewModel
    {
        /// <summary>
        /// Null means container barcodes are not recognised, and such text falls through to the
        /// next handlers.
        /// </summary>
        private readonly Func<object, AuctionContainerBarcode, Task> containerBarcodeEntered;
        private readonly Func<object, AuctionItemBarcode, Task> itemBarcodeEntered;
        private readonly Func<object, string, Task> otherBarcodeEntered;

        public ManualEntryBarcodeViewModel(Func<object, AuctionContainerBarcode, Task> containerBarcodeEntered, Func<object, AuctionItemBarcode, Task> itemBarcodeEntered,
            Func<object, string, Task> otherBarcodeEntered = null, bool embeddedMode = false)
        {
            this.containerBarcodeEntered = containerBarcodeEntered;
            this.itemBarcodeEntered = itemBarcodeEntered;
            this.otherBarcodeEntered = otherBarcodeEntered;
            // Embedded boxes take input at all times.
            IsExpanded = embeddedMode;
            // The command runs the async handler, so a handler's await happens inside the
            // command's execution.
            EnterCommand = new AsyncCommand(EnterCommandExecuteAsync);
        }

        private string _BarcodeText;
        public string BarcodeText
        {
            get => _BarcodeText;
            set => SetProperty(ref _BarcodeText, value);
        }

        private bool _IsExpanded;
        public bool IsExpanded
        {
            get => _IsExpanded;
            set => SetProperty(ref _IsExpanded, value);
        }

        public AsyncCommand EnterCommand { get; }

        public void Reset() => BarcodeText = string.Empty;

        private async Task EnterCommandExecuteAsync()
        {
            // Null text becomes null here and is caught by the empty check, as is text that is
            // only spaces. For example, "  AB12  " is passed on as "AB12".
            var text = BarcodeText?.Trim();
            if (string.IsNullOrEmpty(text))
                return;

            // The box is cleared before any handler runs. It stays clear even if no handler
            // accepts the text or a handler fails.
            Reset();

            // Container parsing is tried first, so text that parses as both kinds is handled as a
            // container barcode.
            if (containerBarcodeEntered != null && AuctionContainerBarcode.TryParse(text, out AuctionContainerBarcode containerBarcode))
                await containerBarcodeEntered(this, containerBarcode);
            else if (itemBarcodeEntered != null && AuctionItemBarcode.TryParse(text, out AuctionItemBarcode itemBarcode))
                await itemBarcodeEntered(this, itemBarcode);
            else if (otherBarcodeEntered != null)
                await otherBarcodeEntered(this, text);
        }
    }
}
