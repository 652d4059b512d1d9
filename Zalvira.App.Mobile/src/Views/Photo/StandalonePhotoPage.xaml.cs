/*
 * Shows a photo modal bound to its view model and lets that view model decide, asynchronously,
 * whether the back button closes it.
 */
using Zalvira.App.Mobile.ViewModels.Photo;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Photo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StandalonePhotoPage : ContentPage
    {
        public StandalonePhotoPage(StandalonePhotoViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            StandalonePhotoViewModel viewModel = (StandalonePhotoViewModel)BindingContext;
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await viewModel.HandleBackButtonPressedAsync())
                {
                    await Navigation.PopModalAsync();
                }
            });
            // Returning true blocks default back navigation at once; the modal is popped later
            // only if the async check returns true.
            return true;
        }
    }
}
