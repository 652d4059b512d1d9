/*
 * Code-behind for a content view whose layout comes from XAML compiled at build time; the
 * constructor only builds that layout.
 */
using Zalvira.App.Mobile.ViewModels.Products;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using Zalvira.UI.Controls;
using Zalvira.UI.Interfaces;

namespace Zalvira.App.Mobile.Views.Products
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListingEditView : ContentView
	{
        public ListingEditView ()
		{
			// Named XAML elements stay null until this call runs.
			InitializeComponent ();
		}

	}
}
