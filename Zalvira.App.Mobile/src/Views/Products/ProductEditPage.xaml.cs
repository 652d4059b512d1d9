/*
 * Code-behind for a product edit page that makes the four shipping entries move focus in order on
 * completion and select their whole text on focus. It also passes a switch's state to the image
 * picker view model. The hardware back button first closes any open carousel; otherwise the view
 * model decides whether the modal page pops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvira.UI.Auction.ViewModels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductEditPage : ContentPage
    {
        public List<Entry> ShippingEntries { get; set; }

        public ProductEditPage()
        {
            InitializeComponent();

            // The order of this list sets the focus order used by EntryComplete: weight, length,
            // width, height.
            ShippingEntries = new List<Entry>();
            ShippingEntries.Add(UnitWeight);
            ShippingEntries.Add(UnitLength);
            ShippingEntries.Add(UnitWidth);
            ShippingEntries.Add(UnitHeight);
        }

        /// <summary>
        /// Always returns true, so the platform never handles back itself; the page closes only
        /// through PopModalAsync.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var viewModel = (ProductEditViewModel)BindingContext;
            if (viewModel.ImagesPickerViewModel.ShowCarousel)
            {
                viewModel.ImagesPickerViewModel.HideCarouselCommand.Execute();
                return true;
            }
            if (viewModel.ImagesPickerViewModel.ShowCombineCarousel)
            {
                viewModel.ImagesPickerViewModel.HideCombineCarouselCommand.Execute();
                return true;
            }

            // The async check cannot be awaited in this synchronous override, so it is queued on
            // the main thread.
            Device.BeginInvokeOnMainThread(async () => 
            {
                if (await viewModel.HandleBackButtonPressedAsync())
                {
                    await Navigation.PopModalAsync();
                }
            });
            return true;
        }

        private void EntryComplete(object sender, EventArgs e)
        {
            var entry = sender as Entry;
            var index = ShippingEntries.IndexOf(entry);
            // For the last entry, index 3 of 4, next stays 3 and focus does not move; an entry not
            // in the list gives index -1 and next 0, focusing weight.
            var next = index + 1 >= ShippingEntries.Count ? index : index + 1;

            if (next != index)
            {
                ShippingEntries.ElementAt(next)?.Focus();
            }
        }

        private void OnEntryFocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;

            // Queued rather than set directly, so the selection is applied after this handler
            // returns.
            Dispatcher.BeginInvokeOnMainThread(() =>
            {
                entry.CursorPosition = 0;
                // Null text gives a zero-length selection.
                entry.SelectionLength = entry.Text != null ? entry.Text.Length : 0;
            });
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            var switchItem = sender as Switch;
            var model = (ProductEditViewModel)BindingContext;

            if (model?.ImagesPickerViewModel != null)
            {
                model.ImagesPickerViewModel.SellHoundVeiwModelsEnable = switchItem.IsToggled;
            }
        }
    }
}
