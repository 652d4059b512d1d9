/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingSetupPage : ContentPage
    {
        public PickingSetupPage()
        {
            // Builds the XAML-declared controls, which must exist before any code uses them.
            InitializeComponent();
        }
    }
}
