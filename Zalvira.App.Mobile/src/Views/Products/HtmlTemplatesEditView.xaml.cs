/*
 * Code-behind for a content view whose layout comes from compiled XAML; its constructor only loads
 * that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HtmlTemplatesEditView : ContentView
    {
        public HtmlTemplatesEditView()
        {
            InitializeComponent();
        }
    }
}
