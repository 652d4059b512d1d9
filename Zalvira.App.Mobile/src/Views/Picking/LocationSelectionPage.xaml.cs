/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationSelectionPage : ContentPage
    {
        public LocationSelectionPage()
        {
            // Creates the XAML-declared controls, so it must run before they are used.
            InitializeComponent();
        }
    }
}
