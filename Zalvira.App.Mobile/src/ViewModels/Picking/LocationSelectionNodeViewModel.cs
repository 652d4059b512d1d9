/*
 * One selectable warehouse location in a multi-select list. It keeps the raw string for queries
 * and a trimmed copy for display and matching, and SelectCommand toggles IsSelected.
 */
using Zalvira.UI.ViewModels;
using System;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
	public class LocationSelectionNodeViewModel : ViewModelBase, IMultiSelectionNodeViewModel
	{
		public LocationSelectionNodeViewModel(String location)
		{
			LocationForQuery = location;
			// Trailing '%' characters are removed first, then trailing tabs. For example, "A1\t%"
			// becomes "A1".
			Location = location.TrimEnd('%').TrimEnd('\t');
			SelectCommand = new Command(() => IsSelected = !IsSelected);
		}

		#region IsSelected

		bool _IsSelected;
		public bool IsSelected
		{
			get => _IsSelected;
			set => SetProperty(ref _IsSelected, value);
		}

		#endregion

		#region Location

		public string Location { get; }

		#endregion

		#region LocationForQuery

		public string LocationForQuery { get; }

		#endregion

		#region SelectCommand

		public Command SelectCommand { get; }

		#endregion

		#region ToString

		public override string ToString()
		{
			return Location ?? "";
		}

		#endregion
	}
}
