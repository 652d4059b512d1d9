using Zalvira.App.Mobile.ViewModels;
using Zalvira.App.Mobile.ViewModels.Picking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveUnsoldItemsPickListOptionsPage : ContentPage
    {
        public ActiveUnsoldItemsPickListOptionsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            ((ViewModelBase)BindingContext).OnAppearingAsync();
        }

        /// <summary>
        /// The two modes load different options (locations or buildings), so a switch reloads them.
        /// </summary>
        private async void UseOriginBuilding_Toggled(object sender, ToggledEventArgs e)
        {
            if (BindingContext is ActiveUnsoldItemsPickListOptionsViewModel viewModel && !viewModel.IsBusy)
            {
                viewModel.UseOriginBuilding = e.Value;
                await viewModel.OnAppearingAsync();
            }
        }

        /// <summary>
        /// The Action Required choice changes which items are offered, so it reloads them.
        /// </summary>
        private async void IncludeActionRequiredSubStatus_Toggled(object sender, ToggledEventArgs e)
        {
            if (BindingContext is ActiveUnsoldItemsPickListOptionsViewModel viewModel && !viewModel.IsBusy)
            {
                viewModel.IncludeActionRequiredSubStatus = e.Value;
                await viewModel.OnAppearingAsync();
            }
        }
    }
}
