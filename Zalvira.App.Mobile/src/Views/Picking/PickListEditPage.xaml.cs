/*
 * Code-behind for a pick-list editing page: it scrolls the list to follow the view model's
 * selected item, passes page appear and disappear events to a barcode-reader view model, clears
 * the list's tap selection, and hands the hardware back button to the view model.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Zalvira.App.Mobile.ViewModels;
using Zalvira.App.Mobile.ViewModels.Picking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PickListEditPage : ContentPage
	{
		public PickListEditPage()
		{
			InitializeComponent();
		}
		protected override void OnBindingContextChanged()
		{
			var viewModel = (PickListEditViewModel)BindingContext;

			// A new handler is attached each time the binding context changes.
			viewModel.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(viewModel.SelectedItem))
				{
					listView1.ScrollTo(viewModel.SelectedItem, ScrollToPosition.MakeVisible, animated: true);
				}
			};

			base.OnBindingContextChanged();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Runs only when the binding context derives from the barcode-reader base.
			if (BindingContext is ViewModelBase_BarcodeReader viewModel)
			{
				viewModel.OnPageAppear();
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			if (BindingContext is ViewModelBase_BarcodeReader viewModel)
			{
				viewModel.OnPageDissapear();
			}
		}

		// Habndle a null item selected to prevent issues that cause a crash.
		private void listView1_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
				return;
			// Clears the list's own selection highlight after every non-null tap.
			if (sender is ListView listView)
				listView.SelectedItem = null;
		}

		protected override bool OnBackButtonPressed()
		{
			var viewModel = (PickListEditViewModel)BindingContext;

			// The override must return synchronously, so the async back handling is posted to the
			// main thread.
			Device.BeginInvokeOnMainThread(async () =>
			{
				await viewModel.OnBackButtonPressedAsync();
			});

			// Returning true cancels the default back navigation.
			return true;
		}
	}
}
