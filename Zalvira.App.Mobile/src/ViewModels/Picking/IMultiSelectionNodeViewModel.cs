using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
	/// <summary>
	/// One node of a multi-selection list; SelectCommand toggles IsSelected.
	/// </summary>
	public interface IMultiSelectionNodeViewModel
	{
		bool IsSelected { get; set; }
		Command SelectCommand { get; }
	}
}
