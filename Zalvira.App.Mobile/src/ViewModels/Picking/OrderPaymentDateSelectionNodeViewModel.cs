/*
 * One local payment day in the pick list's date selection, with the number of payments on it.
 */
using System;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
	public class OrderPaymentDateSelectionNodeViewModel : ViewModelBase, IMultiSelectionNodeViewModel
	{
		public OrderPaymentDateSelectionNodeViewModel(DateTime date, int orderCount)
		{
			Date = date;
			OrderCount = orderCount;
			// Each execution flips the selection.
			SelectCommand = new Command(() => IsSelected = !IsSelected);
		}

		/// <summary>
		/// The local day.
		/// </summary>
		public DateTime Date { get; }

		/// <summary>
		/// The count of payments grouped into this day by the parent list, after any time filter.
		/// </summary>
		public int OrderCount { get; }

		bool _IsSelected;
		public bool IsSelected
		{
			get => _IsSelected;
			set => SetProperty(ref _IsSelected, value);
		}

		public Command SelectCommand { get; }

		public override string ToString()
		{
			// Shows the weekday, month, day and year in the current culture, followed by the count
			// in parentheses.
			return $"{Date:ddd, MMM d, yyyy} ({OrderCount})";
		}
	}
}
