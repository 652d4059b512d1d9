using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
	/// <summary>
	/// Picks payment days (local dates) for the pick list; the query then takes every order paid
	/// from the first selected day to the end of the last. With the time filter, only payments
	/// made between StartTime and EndTime count, and the range is cut to those times.
	/// </summary>
	public class OrderPaymentDateSelectionViewModel : ViewModelBase, IMultiSelectionViewModel<OrderPaymentDateSelectionNodeViewModel>
	{
		private bool useTimeFilter;
		private TimeSpan _StartTime = TimeSpan.Zero;
		private TimeSpan _EndTime = new TimeSpan(23, 59, 59);

		public OrderPaymentDateSelectionViewModel()
		{
			TimeFilterCommand = new Command(() => RefreshOrderItems(PaymentDates, true));
		}

		public string PromptText => "Select payment dates";

		public IReadOnlyList<OrderPaymentDateSelectionNodeViewModel> Nodes { get; private set; } = new List<OrderPaymentDateSelectionNodeViewModel>();
		public IEnumerable<OrderPaymentDateSelectionNodeViewModel> SelectedNodes => Nodes.Where(n => n.IsSelected);

		public string BriefText => SelectedNodes.Any() ? string.Join(", ", SelectedNodes.Select(n => n.Date.ToString("M/d"))) : "All";

		/// <summary>
		/// The payment dates (UTC) the nodes were last built from.
		/// </summary>
		public List<DateTime> PaymentDates { get; private set; } = new List<DateTime>();

		public TimeSpan StartTime
		{
			get => _StartTime;
			set => SetProperty(ref _StartTime, value);
		}

		public TimeSpan EndTime
		{
			get => _EndTime;
			set => SetProperty(ref _EndTime, value);
		}

		public Command TimeFilterCommand { get; }

		/// <summary>
		/// Builds one node per local day holding a payment, newest first; a day still offered
		/// keeps its selection.
		/// </summary>
		public void RefreshOrderItems(List<DateTime> paymentDates, bool useTimeFilter)
		{
			if (paymentDates == null) throw new ArgumentNullException(nameof(paymentDates));

			PaymentDates = paymentDates;
			this.useTimeFilter = useTimeFilter;
			var selected = SelectedNodes.Select(n => n.Date).ToList();
			Nodes = paymentDates
				.Select(d => d.ToLocalTime())
				.Where(d => !useTimeFilter || (d.TimeOfDay >= StartTime && d.TimeOfDay <= EndTime))
				.GroupBy(d => d.Date)
				.OrderByDescending(g => g.Key)
				.Select(g => new OrderPaymentDateSelectionNodeViewModel(g.Key, g.Count()) { IsSelected = selected.Contains(g.Key) })
				.ToList();
			foreach (var node in Nodes)
			{
				node.PropertyChanged += (sender, e) =>
				{
					if (e.PropertyName == nameof(OrderPaymentDateSelectionNodeViewModel.IsSelected))
						NotifyPropertyChanged(nameof(BriefText));
				};
			}
			NotifyPropertyChanged(nameof(Nodes));
			NotifyPropertyChanged(nameof(BriefText));
		}

		/// <summary>
		/// The start of the first selected day (or StartTime on it) in UTC; null when none is selected.
		/// </summary>
		public DateTime? GetMinPaymentDateTime()
		{
			if (!SelectedNodes.Any()) return null;
			return (SelectedNodes.Min(n => n.Date) + (useTimeFilter ? StartTime : TimeSpan.Zero)).ToUniversalTime();
		}

		/// <summary>
		/// The end of the last selected day (or EndTime on it) in UTC; null when none is selected.
		/// </summary>
		public DateTime? GetMaxPaymentDateTime()
		{
			if (!SelectedNodes.Any()) return null;
			return (SelectedNodes.Max(n => n.Date) + (useTimeFilter ? EndTime : TimeSpan.FromDays(1) - TimeSpan.FromTicks(1))).ToUniversalTime();
		}
	}
}
