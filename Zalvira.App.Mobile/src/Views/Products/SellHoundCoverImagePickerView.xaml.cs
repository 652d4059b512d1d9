/*
 * Code-behind for a reusable content view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SellHoundCoverImagePickerView : ContentView
	{
		public SellHoundCoverImagePickerView()
		{
			// Builds the controls declared in the XAML before the view can be used.
			InitializeComponent();
		}
	}
}
