/*
 * Tree node for one snippet that keeps its own Name and the wrapped SnippetItem's Name in sync in
 * both directions.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Zalvira.UI;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products.Snippets
{
	[Serializable]
	public class SnippetItemTreeItemViewModel : TreeViewItemViewModel
	{
		private SnippetItem _Item;

		public SnippetItem Item
		{
			get { return this._Item; }
			set
			{
				this.SetProperty(ref this._Item, value);
				// Copying the item's name through the Name setter writes that same value back to
				// the item.
				this.Name = this._Item == null ? String.Empty : this._Item.Name;

				if (this._Item != null)
				{
					this._Item.PropertyChanged += (sender, e) =>
					{
						if (e.PropertyName == "Name")
						{
							this.Name = this._Item.Name;
						}
					};
				}
			}
		}

		private string _Name;

		public string Name
		{
			get { return this._Name ?? String.Empty; }
			set
			{
				// The item is written only when SetProperty reports a change, which also ends the
				// echo from the item's Name change handler.
				if (this.SetProperty(ref this._Name, value))
				{
					if (this.Item != null)
					{
						this.Item.Name = value;
					}
				}
			}
		}

		private SnippetItemTreeItemViewModel() : base(null, false)
		{
			// no-op
		}

		public SnippetItemTreeItemViewModel(SnippetFolderTreeItemViewModel parent, SnippetItem item) : base(parent, true)
		{
			this.Item = item;
		}
	}
}
