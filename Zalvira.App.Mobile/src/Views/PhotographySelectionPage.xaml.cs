/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled ahead of time and built on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Zalvira.App.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotographySelectionPage : ContentPage
    {
        public PhotographySelectionPage()
        {
            // Builds the XAML-defined content; named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
