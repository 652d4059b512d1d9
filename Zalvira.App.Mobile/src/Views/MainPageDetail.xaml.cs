/*
 * A home page whose three buttons each open the page for one menu item held by the binding
 * context, which must be a MainFlyoutViewModel. A tap builds the item's target page, gives it the
 * item's view model and raises DetailPageChange with it, leaving navigation to a subscriber. Each
 * time the page appears, the view model's minimum-version check runs and any exception is logged.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvira.App.Mobile.ViewModels;
using Zalvira.WCF.Core;
using Zalvira.TP.SellHound;

namespace Zalvira.App.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageDetail : ContentPage
    {
        /// <summary>
        /// Carries the newly built page; with no subscriber, a tap builds a page that is then
        /// dropped.
        /// </summary>
        public event EventHandler<Page> DetailPageChange;

        public MainPageDetail()
        {
            InitializeComponent();
            Appearing += MainPageDetail_Appearing;
            photographyButton.Command = new Command(PhotographyButtonTapped);
            // The tracking button opens the shelving item, not a tracking one.
            trackingButton.Command = new Command(ShelvingButtonTapped);
            pickingButton.Command = new Command(PickingButonTapped);

        }

        private async void MainPageDetail_Appearing(object sender, EventArgs e)
        {

            try
            {
                // Check the min Version of the app
                await ((MainFlyoutViewModel)BindingContext).CheckMinVersionAsync();
            }
            catch (Exception ex)
            {
                // Log the exception
                Logger.LogException(ex, null);
            }


        }

        private void PhotographyButtonTapped()
        {
            MainFlyoutViewModel mainFlyoutViewModel = (MainFlyoutViewModel)BindingContext;

            NavigateToLink(mainFlyoutViewModel.PhotographyMenuItem);
        }

        private void ShelvingButtonTapped()
        {
            MainFlyoutViewModel mainFlyoutViewModel = (MainFlyoutViewModel)BindingContext;

            NavigateToLink(mainFlyoutViewModel.ShelvingMenuItem);
        }

        private void PickingButonTapped()
        {
            MainFlyoutViewModel mainFlyoutViewModel = (MainFlyoutViewModel)BindingContext;

            NavigateToLink(mainFlyoutViewModel.PickingMenuItem);
        }

        private void NavigateToLink(LinkMenuItem linkMenuItem)
        {
            // TargetType needs a public parameterless constructor, or CreateInstance throws.
            var navigationPage = (Page)Activator.CreateInstance(linkMenuItem.TargetType);
            navigationPage.BindingContext = linkMenuItem.ViewModel;

            DetailPageChange?.Invoke(this, navigationPage);
        }
    }
}
