/*
 * Edits one auction item's status, origin building and warehouse location without changing the
 * item until ToItem copies the edited values back onto it. The item's Status stays at its original
 * value during editing, so the command checks compare it with the local ItemStatus to tell whether
 * the user deactivated the item here. Deactivate and Activate switch the local status and call the
 * quantity callbacks from the parent. An item with ItemID 0 is removed through removeSelf instead
 * of being marked inactive. Reprint sends the item to the label printer once it has a positive ID.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public class InlineItemEditViewModel
        : ViewModel
    {
        private IReadOnlyList<Building> _BuildingOptions;
        private Building _SelectedOriginBuilding;

        private readonly Action<InlineItemEditViewModel> removeSelf;
        private readonly Action incrementQuantity;
        private readonly Action decrementQuantity;
        private readonly ILabelPrinter labelPrinter;

        private ItemStatus _ItemStatus;
        private readonly Item originalItem;

        public InlineItemEditViewModel(
            Item item,
            IPresentation presentation,
            IReadOnlyList<Building> buildings,
            List<WarehouseLocationTreeViewItem> warehouseLocations,
            Action<InlineItemEditViewModel> removeSelf,
            Action incrementQuantity,
            Action decrementQuantity,
            ILabelPrinter labelPrinter
        )
        {
            // The item is kept as the baseline for the command checks and is also the object
            // ToItem changes and returns, so edits touch it only when ToItem runs.
            this.originalItem = item ?? throw new ArgumentNullException(nameof(item));
            this.ItemStatus = item.Status;

            var selectedBuildingID = item.OriginBuilding?.BuildingID;
            // Disabled buildings are left out, except the item's current origin, so an existing
            // choice stays visible. For example, if building 5 is disabled and the item came from
            // building 5, building 5 is still offered.
            this.BuildingOptions = buildings.Where(b => b.Enabled || b.BuildingID == selectedBuildingID).ToList();
            // This is null when the item has no origin building or its ID matches no building.
            // SingleOrDefault throws if two buildings share that ID.
            this.SelectedOriginBuilding = buildings.SingleOrDefault(b => b.BuildingID == selectedBuildingID);
            this.WarehouseLocationSelectionViewModel = new WarehouseLocationSelectionViewModel(presentation)
            {
                WarehouseLocations = warehouseLocations,
                WarehouseLocation = item.WarehouseLocation
            };

            this.removeSelf = removeSelf;
            this.incrementQuantity = incrementQuantity;
            this.decrementQuantity = decrementQuantity;
            this.labelPrinter = labelPrinter ?? throw new ArgumentNullException(nameof(labelPrinter));
            this.ActivateCommand = new RelayCommand(ActivateCommandExecute, () => ActivateCommandCanExecute);
            this.DeactivateCommand = new RelayCommand(DeactivateCommandExecute, () => DeactivateCommandCanExecute);
            this.ReprintCommand = new RelayCommand(ReprintCommandExecute, () => ReprintCommandCanExecute);
        }

        public WarehouseLocationSelectionViewModel WarehouseLocationSelectionViewModel { get; }

        public IReadOnlyList<Building> BuildingOptions
        {
            get => _BuildingOptions;
            private set => SetProperty(ref _BuildingOptions, value);
        }

        public Building SelectedOriginBuilding
        {
            get => _SelectedOriginBuilding;
            set => SetProperty(ref _SelectedOriginBuilding, value);
        }

        public ItemStatus ItemStatus
        {
            get => this._ItemStatus;
            private set
            {
                // SetProperty returns true only when the value really changed. Both CanExecute
                // properties read ItemStatus, so they are announced again here.
                if (SetProperty(ref this._ItemStatus, value))
                {
                    NotifyPropertyChanged(nameof(ActivateCommandCanExecute));
                    NotifyPropertyChanged(nameof(DeactivateCommandCanExecute));
                }
            }
        }

        public int ItemID
        { get { return this.originalItem.ItemID; } }

        public AuctionItemBarcode Barcode
        { get { return this.originalItem.Barcode; } }

        /// <summary>
        /// Writes the edited status, origin building and location back onto the item.
        /// </summary>
        public Item ToItem()
        {
            // Until this runs, originalItem still holds its loaded values. It is the same
            // instance, updated in place, not a copy.
            this.originalItem.Status = this.ItemStatus;
            this.originalItem.OriginBuilding = this.SelectedOriginBuilding;
            this.originalItem.WarehouseLocation = this.WarehouseLocationSelectionViewModel.WarehouseLocation;
            return this.originalItem;
        }

        public RelayCommand ActivateCommand { get; }
        public RelayCommand DeactivateCommand { get; }
        public RelayCommand ReprintCommand { get; }

        /// <summary>
        /// This is true only after a local deactivate of an item that was not inactive to begin
        /// with, so it acts as an undo. An item that started inactive can be neither activated nor
        /// deactivated here.
        /// </summary>
        public bool ActivateCommandCanExecute
        { get { return this.originalItem.Status != ItemStatus.Inactive && this.ItemStatus == ItemStatus.Inactive; } }

        public bool ReprintCommandCanExecute
        { get { return this.originalItem.ItemID > 0; } }

        private void ReprintCommandExecute()
        {
            // The label is printed from originalItem, whose fields still hold the loaded values
            // until ToItem runs.
            this.labelPrinter.PrintItemLabelAsync(originalItem);
        }

        private void ActivateCommandExecute()
        {
            // This restores the item's original status rather than a fixed active value. The
            // increment balances the decrement made by the deactivate.
            this.ItemStatus = this.originalItem.Status;
            this.incrementQuantity();
        }

        public bool DeactivateCommandCanExecute
        { get { return this.originalItem.Status != ItemStatus.Inactive && this.ItemStatus != ItemStatus.Inactive; } }

        private void DeactivateCommandExecute()
        {
            // An ItemID of 0 marks an unsaved item. It leaves the list instead of becoming
            // Inactive, and the quantity change is left to the parent's removeSelf action.
            if (this.originalItem.ItemID == 0)
            {
                removeSelf(this);
                return;
            }
            this.ItemStatus = ItemStatus.Inactive;
            decrementQuantity();
        }
    }
}
