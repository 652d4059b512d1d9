using Zalvira.App.Mobile.ViewModels.Tracking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Tracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelvingPage : ContentPage
    {
        /// <summary>
        /// Parameterless constructor; the view model and binding context are assigned elsewhere,
        /// since none is set here.
        /// </summary>
        public ShelvingPage()
        {
            // Loads the compiled XAML.
            InitializeComponent();
        }
    }
}
