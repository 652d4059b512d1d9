/*
 * Code-behind for a page that shows its time filter control only while a switch is on; switching
 * it off has the bound view model rebuild its order items from its payment dates.
 */
using Zalvira.App.Mobile.ViewModels.Picking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPaymentDateSelectionPage : ContentPage
    {
        public OrderPaymentDateSelectionPage()
        {
            InitializeComponent();
        }

        void OnSwitchToggled(object sender, ToggledEventArgs e)
        {
            _TimeFilterControl.IsVisible = _timeSwitch.IsToggled;

            if (!_TimeFilterControl.IsVisible)
            {
                // The cast throws if the page's binding context is not this view model type; a
                // null context fails on the next line.
                var vm = (OrderPaymentDateSelectionViewModel) BindingContext;
                vm.RefreshOrderItems(vm.PaymentDates, false);
            }
        }
    }
}
