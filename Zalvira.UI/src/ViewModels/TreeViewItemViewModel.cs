/*
 * Tree node view model that can load its children lazily. With lazyLoad, a node starts with one
 * shared placeholder child. The first set of IsExpanded removes the placeholder and calls
 * LoadChildren, which subclasses override to add the real children. Expanding a node also expands
 * every ancestor, and a real change of IsSelected calls IsSelectedChanged. The extension methods
 * summarize the children's check state and add items in a chainable way.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zalvira.UI.ViewModels
{
    [Serializable]
    public class TreeViewItemViewModel : ViewModel
    {
        /// <summary>
        /// A single placeholder shared by every tree. HasEmptyModel finds it by reference, and
        /// because it is built by the private constructor its Children is null.
        /// </summary>
        private static readonly TreeViewItemViewModel emptyModel = new TreeViewItemViewModel();
        private ObservableCollection<TreeViewItemViewModel> _Children;
        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get { return _Children; }
            set { SetProperty(ref _Children, value); }
        }

        private bool _IsExpanded;
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                // The block below runs on any assignment, even false, while the placeholder is the
                // only child. Removing the placeholder first makes HasEmptyModel false, so
                // LoadChildren runs only once.
                SetProperty(ref _IsExpanded, value);

                // The parent's setter repeats this step, so expansion climbs to the root and
                // lazy-loads any ancestor that still holds the placeholder.
                if (_IsExpanded && Parent != null)
                    Parent.IsExpanded = true;

                // Lazy load the child items, if necessary.
                if (HasEmptyModel)
                {
                    Children.Remove(emptyModel);
                    LoadChildren();
                }
            }
        }
        public bool HasEmptyModel
        {
            get
            {
                return (this.Children != null
                    && this.Children.Count == 1
                    && this.Children[0] == emptyModel);
            }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { if (SetProperty(ref _isSelected, value))
                IsSelectedChanged();
            }
        }

        private object _Value;
        /// <summary>
        /// Gets or sets the value associated with this item.
        /// </summary>
        public object Value
        {
            get { return _Value; }
            set { SetProperty(ref _Value, value); }
        }

        private bool? _IsChecked;
        /// <summary>
        /// Gets or sets the check state of this item.
        /// </summary>
        public bool? IsChecked
        {
            get { return _IsChecked; }
            set
            {
                SetProperty(ref _IsChecked, value);
            }
        }

        private TreeViewItemViewModel _Parent;
        /// <summary>
        /// Kept out of XML serialization so the child-to-parent link doesn't form a cycle with
        /// Children.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TreeViewItemViewModel Parent
        {
            get { return _Parent; }
            set { SetProperty(ref _Parent, value); }
        }

        private TreeViewItemViewModel()
        {
        }

        /// <summary>
        /// When lazyLoad is false, the virtual LoadChildren runs inside this constructor, before
        /// the body of a derived constructor has set that class's fields.
        /// </summary>
        public TreeViewItemViewModel(TreeViewItemViewModel parent, bool lazyLoad)
        {
            Parent = parent;

            _Children = new ObservableCollection<TreeViewItemViewModel>();

            if (lazyLoad)
                _Children.Add(emptyModel);
            else
                LoadChildren();
        }

        public virtual void LoadChildren()
        {
        }

        public virtual void IsSelectedChanged()
        {

        }
    }

    public static class ExtensionMethods
    {
        public static bool? AllChildrenChecked(this ObservableCollection<TreeViewItemViewModel> items)
        {
            // Counts children whose IsChecked is exactly true. For 3 children: 0 true gives false,
            // 2 gives null, and 3 gives true. An empty collection gives false.
            var undefinedCount = items.Where(i => i.IsChecked.HasValue && i.IsChecked.Value).Count();
            if (undefinedCount == 0)
                return false;
            if (undefinedCount == items.Count())
                return true;
            return null;
        }

        /// <summary>
        /// Adds an item to this items sub-items collection.
        /// </summary>
        public static TreeViewItemViewModel AddItem(this ObservableCollection<TreeViewItemViewModel> items, TreeViewItemViewModel item)
        {
            items.Add(item);

            return item;
        }
    }
}
