/*
 * Builds a Xamarin.Forms content page from XAML that is compiled at build time.
 */
using Zalvira.App.Mobile.ViewModels.Picking;
using Zalvira.UI;
using Zalvira.UI.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackOrdersPage : ContentPage
    {
        public PackOrdersPage()
        {
            // Creates the controls declared in XAML, which are null before this call runs.
            InitializeComponent();
        }
    }
}
