/*
 * Lets the user switch to a sibling category: tapping the view opens an action sheet of the bound
 * browse node's siblings, and the choice is raised through SelectionChanged. BindingContext must
 * be a CategoryBrowseNode and the view must sit under a Page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.UI.Auction.Converters;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.UI.Controls;
using Zalvira.WCF.Metadata.Biz;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CategorySelectionNodeView : ContentView
	{
		public event EventHandler<Category> SelectionChanged;
		
		public CategorySelectionNodeView ()
		{
			InitializeComponent ();
		}

		async void Frame_Tapped(object sender, EventArgs args)
		{
			//Show a popup of the categories within the group
			await ShowPopupAsync();
		}

		public async Task ShowPopupAsync()
		{
			var page = VisualTreeHelper.GetParent<Page>(this);
			var browseNode = (CategoryBrowseNode)BindingContext;
			var converter = new CategoryToBrowseListTextConverter();
            // Pairs each sibling's name with its display text, so the text picked in the sheet can
            // be mapped back to a category.
            var siblings = browseNode
				.Siblings.Select(s => new KeyValuePair<string, string>(s.Name, (string)converter.Convert(s, null, null, null))).ToArray();
			var selection = await page.DisplayActionSheet(browseNode.ParentName, "Cancel", null, siblings.Select(s => s.Value).ToArray());
			
			if(selection != null && selection != "Cancel")
			{
                // Single throws if two siblings share a display text or a name.
                var categoryName = siblings.Single(x => x.Value == selection);
				var selectedCategory = browseNode.Siblings.Single(x => x.Name == categoryName.Key);
				SelectionChanged?.Invoke(this, selectedCategory);
			}
		}
	}
}
