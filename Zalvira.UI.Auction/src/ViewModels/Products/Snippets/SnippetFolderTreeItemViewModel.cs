/*
 * Mirrors a SnippetFolder model as a tree of view-model nodes, with a folder node for each child
 * folder and an item node for each snippet. Commands on a node open edit dialogs through the
 * presentation service and update the model's ChildFolders and ChildSnippets lists. They also
 * change the node's Children and call the auction service, then rebuild Children from the model
 * with LoadChildren. Model and tree are kept in step by hand, so every change touches both. The
 * service client and presentation object are handed down to every child folder node when it is
 * built.
 */
using System;
using System.Linq;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using MivoTec.Common;
using Xamarin.Forms;
using System.Collections.Generic;

namespace Zalvira.UI.Auction.ViewModels.Products.Snippets
{
    
    /// <summary>
    /// Tree node for a snippet folder with commands to add, edit and remove folders and snippets
    /// beneath it.
    /// </summary>
    [Serializable]
    public class SnippetFolderTreeItemViewModel : TreeViewItemViewModel
    {
        #region constructor
        /// <summary>
        /// Passes a null parent, so this node is treated as the root and starts expanded.
        /// </summary>
        public SnippetFolderTreeItemViewModel(SnippetFolder folder, IAuctionServiceClient auctionServiceClient, IPresentation presentation)
            : this(null, folder, auctionServiceClient, presentation) { }

        public SnippetFolderTreeItemViewModel(SnippetFolderTreeItemViewModel parent, SnippetFolder folder, IAuctionServiceClient auctionServiceClient, IPresentation presentation)
            : base(parent, true)
        {
            if(parent == null)
            {
                // Only the root starts expanded.
                IsExpanded = true;
            }
            // Both services are assigned before Folder and LoadChildren, because LoadChildren
            // hands them to every child folder node it creates; assigned later, children would
            // receive nulls.
            this.presentation = presentation;
            this.auctionServiceClient = auctionServiceClient;
            Folder = folder;
            // Children are built at once, which builds the whole subtree recursively.
            LoadChildren();

            // Commands are created after the whole subtree exists, and each node gets its own set
            // bound to its own Folder; AddSnippet and AddFolder ignore the parameter.
            AddSnippet = new RelayCommand(param => { ExecuteAddSnippet(); });

            AddFolder = new RelayCommand(param => { ExecuteAddFolder(); });

            // Remove and Edit act on the tree node passed as the command parameter, not on this
            // node.
            Remove = new RelayCommand(param => { ExecuteRemove(param); });

            Edit = new RelayCommand(param => { ExecuteEdit(param); });
        }

        /// <summary>
        /// Leaves the services, Folder and commands unset.
        /// </summary>
        private SnippetFolderTreeItemViewModel()
            : base(null, false) { }
        #endregion constructor

        #region Properties

        private readonly IPresentation presentation;
        private readonly IAuctionServiceClient auctionServiceClient;

        private SnippetFolder _Folder;
        public SnippetFolder Folder
        {
            get { return _Folder; }
            set
            {
                SetProperty(ref _Folder, value);

                Name = _Folder == null ? string.Empty : _Folder.Name;
                if (_Folder != null)
                {
                    // A new handler is added each time Folder is set; the tree name follows
                    // renames of the folder.
                    _Folder.PropertyChanged += delegate (object sender, System.ComponentModel.PropertyChangedEventArgs e)
                    {
                        if (e.PropertyName == "Name")
                        {
                            // Reads _Folder rather than sender, so a handler still attached to an
                            // earlier folder copies the current folder's name.
                            Name = _Folder.Name;
                        }
                    };
                }
            }
        }

        private string _Name;
        public string Name
        {
            get
            {
                // A null name, such as from a null folder or a folder with a null Name, reads as
                // an empty string.
                if (_Name != null)
                {
                    return _Name;
                }
                else
                {
                    return string.Empty;
                }
            }
            set { SetProperty(ref _Name, value); }
        }

        public RelayCommand AddFolder { get; private set; }
        public RelayCommand AddSnippet { get; private set; }
        public RelayCommand Remove { get; private set; }
        public RelayCommand Edit { get; private set; }
        #endregion
        #region Private Methods

        private void ExecuteRemove(object param)
        {
            // The parameter may be either node type; when neither cast matches, both are null and
            // only LoadChildren runs.
            var isSnippet = param as SnippetItemTreeItemViewModel;
            var isFolder = param as SnippetFolderTreeItemViewModel;

            if(isSnippet != null)
            {
                // Removed from the tree and the model first; the service delete is not awaited.
                Children.Remove(isSnippet);
                // The model entry is removed by reference to the item the node holds.
                Folder.ChildSnippets.Remove(isSnippet.Item);

                auctionServiceClient.DeleteSnippetItemAsync(isSnippet.Item);
            }

            if(isFolder != null)
            {
                // A folder is removed through this node's parent, so the command is meant to run
                // on the folder being removed, not on its container.
                Parent.Children.Remove(isFolder);
                (Parent as SnippetFolderTreeItemViewModel).Folder.ChildFolders.Remove(isFolder.Folder);

                auctionServiceClient.DeleteSnippetFolderAsync(isFolder.Folder);
            }

            // Rebuilds from Folder, so the tree matches the model after removal.
            LoadChildren();
        }

        private void ExecuteEdit(object param)
        {
            var isSnippet = param as SnippetItemTreeItemViewModel;
            var isFolder = param as SnippetFolderTreeItemViewModel;

            if(isSnippet != null)
            {
                // The dialog receives the service client and the item itself, so edits made in it
                // change the item directly until Cancel restores them.
                var dialogResult = presentation.ShowViewModel<EditSnippetViewModel, SnippetItem>(auctionServiceClient, isSnippet.Item);

                if (!dialogResult.WasCanceled)
                {
                    // Swaps the old object for the one the service returned, in this folder's list
                    // and in the tree node, so both refer to the saved copy.
                    Folder.ChildSnippets.Remove(isSnippet.Item);
                    Folder.Add(dialogResult.Value);
                    isSnippet.Item = dialogResult.Value;
                }
            }

            if(isFolder != null)
            {
                var dialogResult = presentation.ShowViewModel<EditSnippetFolderViewModel, SnippetFolder>(auctionServiceClient, isFolder.Folder);

                if (!dialogResult.WasCanceled)
                {
                    // Replaces the model object with the saved copy; the Folder setter updates the
                    // shown name.
                    var parentFolder = isFolder.Parent as SnippetFolderTreeItemViewModel;
                    // A root folder node has no folder parent, so for it only the node's Folder is
                    // replaced.
                    if (parentFolder != null)
                    {
                        parentFolder.Folder.ChildFolders.Remove(isFolder.Folder);
                        parentFolder.Folder.Add(dialogResult.Value);
                    }
                    isFolder.Folder = dialogResult.Value;
                }
            }
        }

        private void ExecuteAddFolder()
        {
            // Expanded first so the new child is visible once it is added.
            IsExpanded = true;
            
            // The new folder is only handed to the dialog; if the dialog is canceled it is never
            // added to the model or tree.
            SnippetFolder newFolderWithParent = new SnippetFolder("New") { Parent = Folder };

            SnippetFolder newFolder = newFolderWithParent;
            if(newFolder != null)
            {
                var dialogResult = presentation.ShowViewModel<EditSnippetFolderViewModel, SnippetFolder>(auctionServiceClient, newFolder);

                if(!dialogResult.WasCanceled)
                {
                    // The item is added to the model, then LoadChildren rebuilds the whole list
                    // from the model, so the node added just before it is thrown away.
                    Folder.Add(dialogResult.Value);
                    Children.AddItem(new SnippetFolderTreeItemViewModel(this, dialogResult.Value, auctionServiceClient, presentation));
                    LoadChildren();
                }
            }
        }

        private void ExecuteAddSnippet()
        {
            IsExpanded = true;

            // A new snippet starts with the name "New" and an empty value, linked to this folder
            // before the dialog opens.
            SnippetItem newSnippetItem = new SnippetItem("New", "") { Parent = Folder };

            SnippetItem newSnippet = newSnippetItem;
            if(newSnippet != null)
            {
                var dialogResult = presentation.ShowViewModel<EditSnippetViewModel, SnippetItem>(auctionServiceClient, newSnippet);

                if(!dialogResult.WasCanceled)
                {
                    Folder.Add(dialogResult.Value);
                    Children.AddItem(new SnippetItemTreeItemViewModel(this, dialogResult.Value));
                    LoadChildren();
                }
            }
        }

        #endregion
        #region Public Methods

        public override void LoadChildren()
        {
            // Clearing first means each call replaces all child nodes with new ones built from the
            // model, discarding the earlier nodes and any state they held.
            Children.Clear();
            if (Folder != null)
            {
                // Folders are listed before snippets, each sorted by name.
                foreach (var snippetFolder in Folder.ChildFolders.OrderBy(i => i.Name))
                {
                    // Passing this as parent is what lets ExecuteRemove and ExecuteEdit reach a
                    // node's container through Parent.
                    Children.AddItem(new SnippetFolderTreeItemViewModel(this, snippetFolder, auctionServiceClient, presentation));
                }
                foreach (var snippetItem in Folder.ChildSnippets.OrderBy(i => i.Name))
                {
                    // Snippet nodes are given only this node and their item, not the services.
                    Children.AddItem(new SnippetItemTreeItemViewModel(this, snippetItem));
                }
            }
        }
        #endregion
    }
}
