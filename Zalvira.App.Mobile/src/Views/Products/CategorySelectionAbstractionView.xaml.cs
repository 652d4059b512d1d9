/*
 * Code-behind for a XAML content view; the constructor only loads its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CategorySelectionAbstractionView : ContentView
	{
		public CategorySelectionAbstractionView()
		{
			InitializeComponent ();

		}
	}
}
