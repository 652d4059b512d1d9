/*
 * Code-behind for a XAML content view, compiled at build time, that only loads its markup.
 */
using MivoTec.Common;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingEditView : ContentView
    {
        public ListingEditView()
        {
            // Controls named in the XAML stay null until this call creates them.
            InitializeComponent();
        }
    }
}
