/*
 * Code-behind for a Xamarin.Forms page that forwards its appear and disappear events to its
 * binding context when that context is a ViewModelBase_BarcodeReader.
 */
using Zalvira.App.Mobile.ViewModels;
using Zalvira.App.Mobile.ViewModels.Tracking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Tracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelvingPage : ContentPage
    {
        public ShelvingPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model receives hardware scans only while the page is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A null binding context or one of another type is skipped silently, so the page still
            // shows without a barcode view model.
            if (BindingContext is ViewModelBase_BarcodeReader viewModel)
                viewModel.OnPageAppear();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // This pairs with the call in OnAppearing.
            if (BindingContext is ViewModelBase_BarcodeReader viewModel)
                viewModel.OnPageDissapear();
        }
    }
}
