/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellHoundBackImagesPickerView : ContentView
    {
        public SellHoundBackImagesPickerView()
        {
            // Creates the elements declared in XAML; must run before any of them are used.
            InitializeComponent();
        }
    }
}
