/*
 * Page code-behind that focuses the search bar when shown and passes the page's appear and
 * disappear events to its binding context when that context is a ViewModelBase_BarcodeReader.
 */
namespace Zalvira.App.Mobile.Views.Picking
{
    using MivoTec.Common.Enumerators;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Zalvira.App.Mobile.ViewModels;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPickListPage : ContentPage
    {
        public CustomPickListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {                      
            base.OnAppearing();
            this.searchBar.Focus();

            // The as-cast gives null for a missing or differently typed binding context, so the
            // view model calls are then skipped.
            var ctx = (this.BindingContext as ViewModelBase_BarcodeReader);
            if (ctx != null)
            {               
                ctx.OnPageAppear();
                ctx.OnAppearingAsync();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var ctx = (this.BindingContext as ViewModelBase_BarcodeReader);
            if (ctx != null)
            {
                // Only this view model call runs on leaving the page.
                ctx.OnPageDissapear();
            }
        }
    }
}
