/*
 * Code-behind for a Xamarin.Forms view whose content is defined entirely in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SellHoundBlemishImagesPickerView : ContentView
	{
		public SellHoundBlemishImagesPickerView()
		{
			// Named XAML elements stay null until this runs.
			InitializeComponent();
		}
	}
}
