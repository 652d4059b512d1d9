/*
 * Hosts a flyout menu in which a selection from MasterPage or DetailPage swaps the detail area for
 * a new NavigationPage. A shared handler closes the flyout, repoints the presentation service and
 * records the chosen page. Back presses go to that page and pop its modal or navigation stack
 * first, then return to DetailPage.
 */
using Zalvira.App.Mobile.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvira.App.Mobile.Views;

namespace Zalvira.App.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : FlyoutPage
    {
        private PresentationService presentationService;

        private Page lastPageSelected;

        public IPresentationService PresentationService => presentationService;

        public MainPage()
        {

            InitializeComponent();

            // Built on the first Detail, then kept current by the handler, which resets RootPage
            // after each swap.
            presentationService = new PresentationService(Detail);

            // Starting at DetailPage means back presses go to the system until another page is
            // chosen.
            lastPageSelected = DetailPage;
            MasterPage.DetailPageChange += MasterPage_DetailPageChange;

            DetailPage.DetailPageChange += MasterPage_DetailPageChange;
        }

        private void MasterPage_DetailPageChange(object sender, Page e)
        {
            Detail = new NavigationPage(e);
            presentationService.RootPage = Detail;
            IsPresented = false;
            lastPageSelected = e;
        }

        protected override void OnDisappearing()
        {
            IsPresented = false;

            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            if (lastPageSelected != DetailPage)
            {
                if (lastPageSelected.SendBackButtonPressed())
                {
                    return true;
                }
                else if (lastPageSelected.Navigation.ModalStack.Count > 0)
                {
                    // The pop is queued on the main thread, and the method still returns true, so
                    // the press is consumed.
                    Device.BeginInvokeOnMainThread(async () => { await lastPageSelected.Navigation.PopModalAsync(); });
                }
                else if (lastPageSelected.Navigation.NavigationStack.Count > 1)
                {
                    Device.BeginInvokeOnMainThread(async () => { await lastPageSelected.Navigation.PopAsync(); });
                }
                else
                {
                    // Nothing is left to pop, so the view falls back to DetailPage, and the next
                    // back press returns false.
                    MasterPage_DetailPageChange(this, DetailPage);
                }
                return true;
            }
            return false;
        }
    }
}
