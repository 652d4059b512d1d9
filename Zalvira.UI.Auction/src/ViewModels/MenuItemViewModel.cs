/*
 * Holds one menu entry: a header, an optional command and parameter, a selectable flag and child
 * entries, so nested menus are built by filling each parent's Items.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels
{
    public class MenuItemViewModel : ViewModel
    {
        #region Public Properties

        public string Header { get; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public bool Selectable { get; set; }

        private List<MenuItemViewModel> _Items;

        public List<MenuItemViewModel> Items
        {
            get
            {
                // Created on first read so children can be added without assigning Items; a null
                // set through the setter becomes a new empty list on the next read.
                if (_Items == null)
                {
                    _Items = new List<MenuItemViewModel>();
                }

                return _Items;
            }
            set => SetProperty(ref _Items, value);
        }

        #endregion Public Properties

        #region Constructor

        public MenuItemViewModel(string header)
        {
            Header = header ?? string.Empty;
        }
        
        /// <summary>
        /// Entries built from a folder stay unselectable and entries built from an item are
        /// selectable; the string constructor leaves the default false.
        /// </summary>
        public MenuItemViewModel(SnippetFolder snippetFolder)
        {
            Header = snippetFolder?.Name ?? string.Empty;
            Selectable = false;
        }

        public MenuItemViewModel(SnippetItem snippetItem)
        {
            Header = snippetItem?.Name ?? string.Empty;
            Selectable = true;
        }

        #endregion Constructor
    }
}
