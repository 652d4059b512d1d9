/*
 * Keeps a scanned or typed warehouse location, its friendly path and the matching node of a
 * location tree in step, and checks the choice before it is used. WarehouseLocation holds a node
 * Path, WarehouseLocationPath holds the text the user sees, and SelectedItem holds the tree item.
 * Each setter looks up or pushes to the others, and SetProperty's change result plus comparisons
 * with the current item keep them from looping. Find walks the tree by Path, friendly path or node
 * ID. Selecting an item closes the tree, and opening the tree disables the text box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.Biz.Barcodes;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Shipping;
using Zalvira.WCF.Warehouse;
using MivoTec.Common;
using Xamarin.Forms;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public class WarehouseLocationSelectionViewModel : ViewModel
    {
        public AsyncCommand EnterWarehouseLocationBarcodeCommand { get; }
        public RelayCommand ShowHideWarehouseNodes { get; }

        private string _WarehouseLocation;
        public string WarehouseLocation
        {
            get { return _WarehouseLocation; }
            set
            {
                // Only a real change starts the lookup, which stops the loop when SelectedItem's
                // setter writes the same Path back.
                if(SetProperty(ref _WarehouseLocation, value))
                {
                    //go find the location in the taxonomy
                    if (WarehouseLocations?.Count > 0)
                    {
                        //first, figure out if the scan was the barcode and set SelectedItem accordingly if it was
                        //second, if the scan wasn't the barcode, then set the WarehouseLocationPath accordingly
                        if (SelectedItem?.Node.Path != value)
                        {
                            // Find matches Path, PathFriendly or node ID. When nothing matches,
                            // SelectedItem becomes null and the shown path falls back to the raw
                            // scanned value.
                            SelectedItem = WarehouseLocations?.Find(value);
                            WarehouseLocationPath = SelectedItem?.Node.PathFriendly ?? value;
                        }
                        
                    }
                }
            }
        }

        private string _WarehouseLocationPath;
        public string WarehouseLocationPath
        {
            get { return _WarehouseLocationPath; }
            set
            {
                SetProperty(ref _WarehouseLocationPath, value);

                // Runs on every assignment, changed or not, but skips the search when the text
                // already equals the selected item's friendly path.
                if (SelectedItem?.Node.PathFriendly != value)
                {
                    SelectedItem = WarehouseLocations?.Find(value);
                }
            }
        }

        private List<WarehouseLocationTreeViewItem> _WarehouseLocations;
        public List<WarehouseLocationTreeViewItem> WarehouseLocations
        {
            get { return _WarehouseLocations; }
            set
            {
                if(SetProperty(ref _WarehouseLocations, value))
                {
                    // A new list re-resolves the current WarehouseLocation against it, so a
                    // location set before the tree loaded gets its item once the tree arrives.
                    SelectedItem = value?.Find(WarehouseLocation);
                }
            }
        }
        
        private WarehouseLocationTreeViewItem _SelectedItem;
        public WarehouseLocationTreeViewItem SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                if (SetProperty(ref _SelectedItem, value))
                {
                    // Writes the node Path back only on a change. A null item sets
                    // WarehouseLocation to null.
                    WarehouseLocation = value?.Node.Path;
                }

                // Reads the stored item after assignment. A null item leaves the typed path text
                // as it is rather than clearing it.
                var pathFriendly = SelectedItem?.Node.PathFriendly;
                if (pathFriendly != null)
                {
                    WarehouseLocationPath = pathFriendly;
                }

                // Any assignment closes the tree, even one that leaves the item the same.
                ShowLocationTree = false;
            }
        }

        private bool _ShowLocationTree;
        public bool ShowLocationTree
        {
            get { return _ShowLocationTree; }
            set 
            { 
                SetProperty(ref _ShowLocationTree, value);

                // Runs on every assignment, so the text box is enabled exactly when the tree is
                // hidden.
                LocationTextboxEnabled = !value; //Disable textbox while treeview is active
            }
        }

        private bool _LocationTextboxEnabled = true;
        public bool LocationTextboxEnabled
        {
            get { return _LocationTextboxEnabled; }
            set
            { 
                SetProperty(ref _LocationTextboxEnabled, value); 
            }
        }


        private readonly IPresentation presentation;

        public WarehouseLocationSelectionViewModel(IPresentation presentation)
        {
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
                        
            EnterWarehouseLocationBarcodeCommand = new AsyncCommand(EnterWarehouseLocationBarcodeCommandExecuteAsync);
            ShowHideWarehouseNodes = new RelayCommand(ExecuteShowHideWarehouseNodes);
        }

        private void ExecuteShowHideWarehouseNodes(object obj)
        {
            ShowLocationTree = !ShowLocationTree;
        }

        private async Task EnterWarehouseLocationBarcodeCommandExecuteAsync()
        {
            // Ignores an empty path, and a path that does not start with W or w. For example,
            // "w1-a" is searched and "A1" is not.
            if (string.IsNullOrEmpty(WarehouseLocationPath)) { return; }

            //ensure the string is anywhere near what a warehouse location should look like
            if(WarehouseLocationPath.ToUpper().StartsWith("W"))
            {
                // The lookup and the assignment run on a thread-pool thread. A null
                // WarehouseLocations list yields null, because Find checks for null items.
                await Task.Run(() => SelectedItem = WarehouseLocations.Find(WarehouseLocationPath));
            }
        }

        /// <summary>
        /// An empty path counts as valid. Otherwise a path with no matching item, or an item whose
        /// node has itemsAllowed false, raises an alert and returns false. The alerts are not
        /// awaited.
        /// </summary>
        public bool ValidateLocation()
        {
            if (!string.IsNullOrEmpty(WarehouseLocationPath))
            {
                if (SelectedItem == null)
                {
                    presentation.ShowAlertAsync("'" + WarehouseLocationPath + "' is not a valid shelving location.");
                    return false;
                }
                else if(!SelectedItem.Node.itemsAllowed)
                {
                    presentation.ShowAlertAsync("'" + SelectedItem.Node.PathFriendly + "' does not allow items.");
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Tree item that wraps one warehouse node and builds child items from that node's children.
    /// </summary>
    public class WarehouseLocationTreeViewItem : TreeViewItemViewModel
    {
        private WarehouseNodeRow _Node;
        public WarehouseNodeRow Node
        {
            get { return _Node; }
            set
            {
                // Value follows Node only on a change, but the children are rebuilt on every
                // assignment.
                if (SetProperty(ref _Node, value))
                    Value = value;

                // Each child's constructor sets its Node, which loads that child's own children,
                // so the whole subtree is built as soon as the root node is set.
                LoadChildren();
            }
        }

        public WarehouseLocationTreeViewItem(TreeViewItemViewModel parent, WarehouseNodeRow node)
            : base(parent, true)
        {
            Node = node;
        }

        public override void LoadChildren()
        {
            // Cleared first so that repeated loads do not duplicate children.
            Children.Clear();

            // Children are ordered by pickingOrder, lowest first.
            IEnumerable<WarehouseNodeRow> sortedList = from i in Node.Children
                                                       orderby i.pickingOrder
                                                       select i;

            foreach (var i in sortedList.ToList())
            {
                Children.AddItem(new WarehouseLocationTreeViewItem(this, i));
            }
        }
    }

    public static class ExtensionMethods
    {
        /// <summary>
        /// Checks every item at one level before going into the subtrees, and searches those one
        /// item at a time in list order. The first match wins. For a path that matches only a
        /// grandchild, the top level is checked, then the first child's subtree. Null items or an
        /// empty path return null.
        /// </summary>
        public static WarehouseLocationTreeViewItem Find(this IEnumerable<TreeViewItemViewModel> items, string path)
        {
            if (items != null && !string.IsNullOrEmpty(path))
            {
                // An entry of another TreeViewItemViewModel type never matches itself, but the
                // loop below still searches its children.
                WarehouseLocationTreeViewItem item = items.FirstOrDefault(i => { return (i as WarehouseLocationTreeViewItem)?.Node.Path == path || (i as WarehouseLocationTreeViewItem)?.Node.PathFriendly == path || (i as WarehouseLocationTreeViewItem)?.Node.warehouseNodeID == path; }) as WarehouseLocationTreeViewItem;

                if (item != null)
                {
                    return item;
                }

                foreach (var i in items)
                {
                    item = Find(i.Children, path);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

    }
}
