/*
 * Forwards page appear and disappear events to the binding context, if it is a barcode-reader view
 * model, and turns taps on an upload-job item into a retry of that job.
 */
using Zalvira.App.Mobile.ViewModels;
using Zalvira.App.Mobile.ViewModels.Photo;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotographyPage : ContentPage
    {
        public PhotographyPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // The conditional cast skips the notification when the binding context is any other
            // type or null.
            base.OnAppearing();
            (BindingContext as ViewModelBase_BarcodeReader)?.OnPageAppear();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as ViewModelBase_BarcodeReader)?.OnPageDissapear();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The direct cast throws if the binding context is not a PhotographyViewModel.
            var viewModel = (PhotographyViewModel)BindingContext;
            // The tapped element inherits the job it displays as its binding context; taps on
            // anything else are ignored.
            var tapped = ((BindableObject)sender).BindingContext as PhotosUploadJob;
            if (tapped != null) viewModel.RetryFailedJobCommand.Execute(tapped);  
        }
    }
}
