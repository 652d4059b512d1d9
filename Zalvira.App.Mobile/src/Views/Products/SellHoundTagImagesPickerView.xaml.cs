/*
 * Code-behind for a XAML-compiled content view whose only behavior is loading its markup-defined
 * layout.
 */
using Zalvira.UI.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellHoundTagImagesPickerView : ContentView {
        public SellHoundTagImagesPickerView() {
            // Builds the controls declared in XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
