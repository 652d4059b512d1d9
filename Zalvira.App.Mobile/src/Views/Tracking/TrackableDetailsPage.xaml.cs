/*
 * Forwards the page's appear and disappear events to its binding context when that context is a
 * ViewModelBase_BarcodeReader; any other binding context, or none, is ignored.
 */
using System.CodeDom.Compiler;
using Zalvira.App.Mobile.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Tracking;

/// <summary>
/// Interaction logic for TrackableDetailsPage.xaml
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TrackableDetailsPage
{
	public TrackableDetailsPage()
	{
		this.InitializeComponent();
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		// The check runs on every appearance, so a binding context set or replaced after
		// construction is still used.
		if (BindingContext is ViewModelBase_BarcodeReader viewModelBarcodeReader)
			viewModelBarcodeReader.OnPageAppear();
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();

		if (BindingContext is ViewModelBase_BarcodeReader viewModelBarcodeReader)
			viewModelBarcodeReader.OnPageDissapear();
	}
}
