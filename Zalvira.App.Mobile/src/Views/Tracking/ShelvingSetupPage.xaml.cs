/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Tracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelvingSetupPage : ContentPage
    {
        public ShelvingSetupPage()
        {
            // Builds the XAML-declared controls, so any named elements are usable only after it
            // returns.
            InitializeComponent();
        }
    }
}
