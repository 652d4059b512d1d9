/*
 * Holds the collection of inline item editors for a set of auction items. All editors share the
 * same buildings, warehouse locations, presentation and label printer. Items passed to the
 * constructor are sorted by status and then ID, while items added later go to the top. Each editor
 * receives the quantity callbacks plus a removeSelf action that drops it from the collection and
 * lowers the quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvira.WCF.Auction.Biz;
using Zalvira.UI.ViewModels;
using Zalvira.Biz.Common;
using Zalvira.UI.Commands;
using Zalvira.UI.Auction.Models;
using Zalvira.Biz.Barcodes;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public class ItemsEditViewModel
        : ViewModel
    {
        private readonly IPresentation presentation;
        private readonly IReadOnlyList<Building> buildings;
        private readonly List<WarehouseLocationTreeViewItem> warehouseLocations;
        private readonly Action incrementQuantity;
        private readonly Action decrementQuantity;
        private readonly ILabelPrinter labelPrinter;
        private readonly NotifyCollection<InlineItemEditViewModel> _ViewModels;

        public ItemsEditViewModel(
            IEnumerable<Item> items,
            IPresentation presentation,
            IReadOnlyList<Building> buildings,
            List<WarehouseLocationTreeViewItem> warehouseLocations,
            Action incrementQuantity,
            Action decrementQuantity,
            ILabelPrinter labelPrinter
        )
        {
            this.presentation = presentation;
            this.buildings = buildings ?? throw new ArgumentNullException(nameof(buildings));
            this.warehouseLocations = warehouseLocations;
            this.incrementQuantity = incrementQuantity;
            this.decrementQuantity = decrementQuantity;
            this.labelPrinter = labelPrinter;

            // Sorting is by status first, then ID. For example, items (ID 7, status A), (ID 3,
            // status B) and (ID 2, status A) come out in the order 2, 7, 3, assuming status A
            // sorts before status B.
            this._ViewModels = items
                .OrderBy(item => item.Status)
                .ThenBy(item => item.ItemID)
                .Select(item => CreateInlineViewModel(item))
                .ToNotifyCollection();
        }

        public IReadOnlyNotifyCollection<InlineItemEditViewModel> ViewModels
        { get { return _ViewModels; } }

        public void AddViewModel(Item item)
        {
            // Inserting at index 0 puts a new item first rather than in its sorted place.
            _ViewModels.Insert(0, CreateInlineViewModel(item));
        }

        private InlineItemEditViewModel CreateInlineViewModel(Item item)
        {
            var inlineViewModel = new InlineItemEditViewModel(
                item,
                presentation,
                buildings,
                warehouseLocations,
                removeSelf: vmToRemove =>
                {
                    // Unsaved editors call this in place of their own decrement, so the quantity
                    // still drops by exactly one.
                    _ViewModels.Remove(vmToRemove);
                    decrementQuantity();
                },
                incrementQuantity: incrementQuantity,
                decrementQuantity: decrementQuantity,
                labelPrinter: labelPrinter
            );
            this.RegisterChildViewModel(inlineViewModel, true);
            return inlineViewModel;
        }
    }
}
