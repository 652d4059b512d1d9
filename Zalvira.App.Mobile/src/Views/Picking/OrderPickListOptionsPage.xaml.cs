/*
 * Compiled XAML page whose appearing event is handed to its bound view model.
 */
using Zalvira.App.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPickListOptionsPage : ContentPage
    {
        public OrderPickListOptionsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BindingContext must already be a ViewModelBase when the page appears, or the cast or
        /// call throws.
        /// </summary>
        protected override void OnAppearing()
        {
            ((ViewModelBase)BindingContext).OnAppearingAsync();
        }
    }
}
