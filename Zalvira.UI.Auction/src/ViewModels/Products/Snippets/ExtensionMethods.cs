/*
 * Turns a snippet folder into a nested menu list: child folders that contain snippets come first,
 * each recursively filled with its own items, followed by one item per snippet in the folder.
 */
using System.Collections.Generic;
using System.Linq;

using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products.Snippets
{
	public static class ExtensionMethods
	{
		public static List<MenuItemViewModel> GetChildNodes(this SnippetFolder folder, System.Windows.Input.ICommand command)
		{
			var contextMenu = new List<MenuItemViewModel>();

			foreach (var folderItem in folder.ChildFolders.Where(i => i.ContainsSnippets))
			{
				var menuItem = new MenuItemViewModel(folderItem);

				// recurse on child folders
				var menuItems = GetChildNodes(folderItem, command);

				// add child folders if any
				foreach (var childFolderMenuItem in menuItems)
				{
					menuItem.Items.Add(childFolderMenuItem);
				}

				contextMenu.Add(menuItem);
			}

			// add child snippets if any
			foreach (var snippet in folder.ChildSnippets)
			{				
				// Only snippet items get a command; all share the given command and pass their own
				// snippet as its parameter.
				contextMenu.Add(new MenuItemViewModel(snippet)
				{
					Command = command,
					CommandParameter = snippet
				});
			}

			return contextMenu;
		}
	}
}
