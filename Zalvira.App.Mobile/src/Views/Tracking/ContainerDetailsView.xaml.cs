/*
 * Code-behind for a reusable view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Tracking
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContainerDetailsView : ContentView
	{
		public ContainerDetailsView()
		{
			// Builds the XAML-defined child controls into this view.
			InitializeComponent();
		}
	}
}
