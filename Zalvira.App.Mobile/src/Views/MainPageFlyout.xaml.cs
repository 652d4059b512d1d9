/*
 * Turns a tapped menu entry into a page: a link entry creates an instance of its target page type,
 * binds it to the entry's view model, then either pushes it modally inside a navigation page or
 * passes it to DetailPageChange subscribers. Tapping refresh runs the view model's
 * connection-status command.
 */
namespace Zalvira.App.Mobile.Views
{
    using System;

    using Zalvira.App.Mobile.ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageFlyout : ContentPage
    {
        public MainPageFlyout()
        {
            this.InitializeComponent();

            this.listViewMenuItems.ItemSelected += this.ListView_ItemSelected;
        }

        public event EventHandler<Page> DetailPageChange;

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this handler again with a null item, which ends
            // here.
            if (e.SelectedItem == null)
            {
                return;
            }
            var selectedItem = (MenuItemBase)e.SelectedItem;
            // Deselecting lets the same entry be tapped again.
            this.listViewMenuItems.SelectedItem = null;

            // Entries other than LinkMenuItem are deselected and otherwise ignored.
            if (selectedItem is LinkMenuItem linkMenuItem)
            {
                // TargetType needs a public parameterless constructor and must derive from Page,
                // or creation or the cast throws.
                var newPage = (Page)Activator.CreateInstance(linkMenuItem.TargetType);
                newPage.BindingContext = linkMenuItem.ViewModel;

                if (linkMenuItem.DisplayModally)
                {
                    await this.Navigation.PushModalAsync(new NavigationPage(newPage));
                }
                else
                {
                    this.DetailPageChange?.Invoke(this, newPage);
                }
            }
        }

        /// <summary>
        /// The cast throws unless BindingContext is a MainFlyoutViewModel.
        /// </summary>
        private void RefreshButtonTapped(object sender, EventArgs args)
        {
            ((MainFlyoutViewModel)this.BindingContext).RefreshConnectionStatusCommand.Execute(null);
        }
    }
}
