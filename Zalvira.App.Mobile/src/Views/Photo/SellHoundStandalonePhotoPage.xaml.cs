/*
 * Binds the page to its view model and wires up the four shipping entries. Completing an entry
 * moves focus to the next one, and focusing an entry selects all of its text. The hardware back
 * button is handed to the view model's asynchronous check, which decides whether the modal page is
 * popped.
 */
using Zalvira.App.Mobile.ViewModels.Photo;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Photo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellHoundStandalonePhotoPage : ContentPage
    {
        public List<Entry> ShippingEntries { get; set; }

        public SellHoundStandalonePhotoPage(SellHoundStandalonePhotoViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;

            // The list order (weight, length, width, height) is the focus order that EntryComplete
            // follows.
            ShippingEntries = new List<Entry>();
            ShippingEntries.Add(UnitWeight);
            ShippingEntries.Add(UnitLength);
            ShippingEntries.Add(UnitWidth);
            ShippingEntries.Add(UnitHeight);
        }

        protected override bool OnBackButtonPressed()
        {
            var viewModel = (SellHoundStandalonePhotoViewModel)BindingContext;

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await viewModel.HandleBackButtonPressedAsync())
                {
                    await Navigation.PopModalAsync();
                }
            });

            // Returning true cancels the default back navigation at once. The modal is popped
            // later, and only if the view model's check returns true.
            return true;
        }

        private void EntryComplete(object sender, EventArgs e)
        {
            var senderEntry = sender as Entry;
            var currentIndex = ShippingEntries.IndexOf(senderEntry);
            // Completing length (index 1) focuses width (index 2). Completing height (index 3)
            // keeps index 3, so focus stays put. A sender not in the list gives -1, which focuses
            // weight.
            var nextIndex = currentIndex + 1 >= ShippingEntries.Count ? currentIndex : currentIndex + 1;

            if (nextIndex != currentIndex)
            {
                ShippingEntries.ElementAt(nextIndex)?.Focus();
            }
        }

        private void OnEntryFocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            // The selection is queued to run later on the main thread rather than inside the focus
            // handler itself.
            Dispatcher.BeginInvokeOnMainThread(() =>
            {
                entry.CursorPosition = 0;
                entry.SelectionLength = entry?.Text?.Length ?? 0;
            });
        }
    }
}
