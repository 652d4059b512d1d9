/*
 * Code-behind for a content view whose whole layout comes from compiled XAML.
 */
using Zalvira.UI.Controls;
using Zalvira.UI.Converters;
using Zalvira.UI.Layouts;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagesPickerView : ContentView
    {
        public ImagesPickerView()
        {
            // Builds the XAML-declared children, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
