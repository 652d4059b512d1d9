/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from its paired,
 * build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellHoundDetailImagesPickerView : ContentView
    {
        public SellHoundDetailImagesPickerView()
        {
            // Builds the elements declared in XAML; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
