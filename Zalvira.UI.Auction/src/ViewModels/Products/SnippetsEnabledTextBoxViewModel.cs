/*
 * Text box view model that inserts and removes snippet text at the caret from a context menu, and
 * limits the text's length. OnLoadDataAsync fetches the snippet folder and clears the cached menu.
 * The next read of ContextMenuItems then rebuilds the menu from that folder, with a command that
 * passes the chosen SnippetItem to InsertSnippetExecute. Each snippet works as a toggle through
 * its IsSelected flag: the first pick inserts its value at CaretPosition, and the next pick
 * removes it from Text. Users with the EditSnippets permission also get an entry that opens the
 * snippet editor and then reloads the data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvira.UI.Auction.ViewModels.Products.Snippets;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public class SnippetsEnabledTextBoxViewModel : ViewModel
    {
        #region Constructor
        public SnippetsEnabledTextBoxViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation, int maxTextLength, string maxTextLengthErrorMessage)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.MaxTextLength = maxTextLength;
            // Both values are read by ValidateText. Text longer than MaxTextLength is reported
            // with this message.
            this.MaxTextLengthErrorMessage = maxTextLengthErrorMessage;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Stays null until a load succeeds. Until then the menu holds only the edit entry, or
        /// nothing at all.
        /// </summary>
        SnippetFolder snippetFolder = null;
        IAuctionServiceClient auctionServiceClient;
        IPresentation presentation;
        public int MaxTextLength { get; }
        public string MaxTextLengthErrorMessage { get; }

        public IReadOnlyList<MenuItemViewModel> ContextMenuItems
        {
            get
            {
                // Built lazily from the current snippetFolder. The relay command casts its
                // parameter to SnippetItem, so menu items must pass one.
                if (_ContextMenuItems is null)
                {
                    _ContextMenuItems = CreateContextMenu(new RelayCommand(param => { InsertSnippetExecute((SnippetItem)param); }));
                }

                return _ContextMenuItems;
            }
            set
            {
                SetProperty(ref _ContextMenuItems, value);
            }
        }

        public int CaretPosition
        {
            get
            {
                return _CaretPosition;
            }
            set
            {
                SetProperty(ref _CaretPosition, value);
            }
        }

        [CustomValidation(typeof(SnippetsEnabledTextBoxViewModel), nameof(ValidateText))]
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                SetPropertyAndValidate(ref _Text, value);
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Reads Text and the limit from the view model instance. With a limit of 80, text of 81
        /// characters fails and text of 80 passes. A null Text, or a context object of another
        /// type, counts as valid.
        /// </summary>
        public static ValidationResult ValidateText(string value, ValidationContext validationContext)
        {
            var isValidModel = validationContext.ObjectInstance as SnippetsEnabledTextBoxViewModel;

            if (isValidModel != null)
            {
                if (isValidModel.Text?.Length > isValidModel.MaxTextLength)
                {
                    return new ValidationResult(isValidModel.MaxTextLengthErrorMessage);
                }
            }

            return ValidationResult.Success;
        }
        #endregion

        #region Data Methods
        protected async override Task OnLoadDataAsync()
        {
            try
            {
                snippetFolder = await this.auctionServiceClient.GetSnippetsAsync(true);
            }
            catch (Exception e)
            {
                // On failure snippetFolder keeps whatever it held before, and the alert shows the
                // exception's message and stack trace.
                await presentation.ShowAlertAsync("An error occurred while attempting to read the system cache. If this error persists, please contact support.\n" + e.Message + "\n" + e.StackTrace);
            }

            // Runs after a success or a failure, so the menu is always rebuilt from the current
            // snippetFolder.
            ContextMenuItems = null; // reset so it is redone next time it is gotten
        }
        #endregion

        #region Private Methods
        private IReadOnlyList<MenuItemViewModel> CreateContextMenu(ICommand command)
        {
            List<MenuItemViewModel> menuItems = new List<MenuItemViewModel>();

            // add the snippets (including folders)
            if (snippetFolder != null)
            {
                // Replaces the empty list with the one GetChildNodes returns. The edit entry below
                // is appended to that list.
                menuItems = snippetFolder.GetChildNodes(command);
            }

            // add the edit snippets command
            if (((Zalvira.WCF.Core.IServiceClient)auctionServiceClient).CheckPermissions(UserPermission.EditSnippets))
            {
                // Once ShowViewModel returns, the data is loaded again and the menu is cleared, so
                // the next read of ContextMenuItems reflects any edits.
                menuItems.Add(new MenuItemViewModel("Edit Snippets") { Command = new AsyncCommand(async () => { presentation.ShowViewModel<SnippetViewModel, SnippetItem>(auctionServiceClient, presentation, snippetFolder); await OnLoadDataAsync(); }) });
            }

            return menuItems;
        }

        private void InsertSnippetExecute(SnippetItem snippet)
        {
            if (!snippet.IsSelected)
            {
                if (Text == null)
                {
                    Text = "";
                }

                var index = CaretPosition;

                string newText;

                // At the start the snippet goes first, followed by one space. For example, Text
                // "abc" with value "Hi" becomes "Hi abc", and the caret moves to 0 + 2 + 1 = 3.
                if (index == 0)
                {
                    newText = (snippet.Value + " " + Text);
                }
                else
                {
                    // Pads the snippet with a space on each side. Text "abcdef" with caret 3 and
                    // value "X" becomes "abc X def", and the caret moves to 5, just after X.
                    // Substring throws if the caret is past the end of Text.
                    newText = Text.Substring(0, index) + " " + snippet.Value + " " + Text.Substring(index);
                }
                
                Text = newText;
                CaretPosition = index + snippet.Value.Length + 1;

                // Marks the snippet so that picking it again removes it instead of inserting it
                // again.
                snippet.IsSelected = true;
            }
            else
            {
                snippet.IsSelected = false;

                // Replace removes every occurrence of the value but not the spaces added around
                // it. The caret moves back by Value.Length + 1, so caret 5 with "X" becomes 3. If
                // the remaining text is empty or only whitespace, the caret goes to 0.
                var index = CaretPosition;
                Text = Text.Replace(snippet.Value, "");
                if (string.IsNullOrEmpty(Text) || string.IsNullOrWhiteSpace(Text))
                {
                    CaretPosition = 0;
                }
                else
                {
                    // Stops at zero when the caret was before the removed snippet.
                    CaretPosition = Math.Max(0, index - snippet.Value.Length - 1);
                }
            }
        }
        #endregion
        #region Private Fields
        private IReadOnlyList<MenuItemViewModel> _ContextMenuItems;
        /// <summary>
        /// Starts at 0, so a snippet inserted before any caret change goes at the front of the
        /// text.
        /// </summary>
        private int _CaretPosition = 0;
        private string _Text;
        #endregion
    }
}
