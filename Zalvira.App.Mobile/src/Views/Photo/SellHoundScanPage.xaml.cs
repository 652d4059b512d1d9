/*
 * Xamarin.Forms page that tells a bound barcode-reader view model when it appears or disappears,
 * and passes taps on a submission job to the view model's retry command.
 */
using Zalvira.App.Mobile.ViewModels;
using Zalvira.App.Mobile.ViewModels.Photo;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Photo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellHoundScanPage : ContentPage
    {
        public SellHoundScanPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unlike the tap handler, this uses a type check, so a page bound to another view
            // model skips the call.
            if(this.BindingContext is ViewModelBase_BarcodeReader)
            {
                (this.BindingContext as ViewModelBase_BarcodeReader).OnPageAppear();
            }            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (this.BindingContext is ViewModelBase_BarcodeReader)
            {
                (this.BindingContext as ViewModelBase_BarcodeReader).OnPageDissapear();
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var vm = (SellHoundScanViewModel)this.BindingContext;

            // The tapped element's own binding context is the job; any other context is ignored.
            if ((sender as BindableObject).BindingContext is SellHoundSubmissionJob job)
            {
                vm.RetryFailedJobCommand.Execute(job);
            }
        }
    }
}
