/*
 * Edits a price table in which each row gives an amount for a range of a chosen property. Rows are
 * copied from the effect in order of lower bound. Effect builds a fresh SetRangeBasedPriceEffect
 * from the current state on every read. The Remove and AddRow commands adjust neighbouring bounds
 * while the updating flag is set, which stops per-row change events from raising
 * BoundedPricesSorted. Each command then raises it once at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Zalvira.Biz.Common;
using Zalvira.UI.Auction;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using Zalvira.UI.Commands;
using MivoTec.Common;
using static Zalvira.Biz.Common.EnumEx;
using MoreLinq;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class SetRangeBasedPriceEffectViewModel : ListingProfileActionEffectViewModel
    {
        /// <summary>
        /// While true, ValidateRanges returns without raising BoundedPricesSorted.
        /// </summary>
        private bool updating = false;

        public decimal BoundIncrement { get => _BoundIncrement; set => SetProperty(ref _BoundIncrement, value); }
        /// <summary>
        /// The gap between one row's upper bound and the next row's lower bound.
        /// </summary>
        private decimal _BoundIncrement = .001M;

        private PriceType _PriceType;
        public PriceType PriceType
        {
            get { return _PriceType; }
            set { SetProperty(ref _PriceType, value); NotifyPropertyChanged(nameof(DisplayText)); }
        }

        private BasedOnProperty _BasedOnProperty;
        public BasedOnProperty BasedOnProperty
        {
            get { return _BasedOnProperty; }
            set { SetProperty(ref _BasedOnProperty, value); NotifyPropertyChanged(nameof(DisplayText)); }
        }

        private ObservableCollection<BoundedPriceViewModel> _BoundedPrices;
        public ObservableCollection<BoundedPriceViewModel> BoundedPrices
        {
            get
            {
                // A null collection is replaced through the setter so its handlers are wired up.
                // An empty one gets a single row starting at 0 with no upper bound, so later code
                // always finds at least one row.
                if (_BoundedPrices == null) { BoundedPrices = new ObservableCollection<BoundedPriceViewModel>(); }
                if (_BoundedPrices.Count == 0) { _BoundedPrices.Add(new BoundedPriceViewModel(0, 0)); }
                return _BoundedPrices;
            }
            set
            {
                // Hooks ValidateRanges to each current row, and through CollectionChanged to rows
                // added later. The CollectionChanged handler raises BoundedPricesSorted even while
                // updating is set.
                updating = true;
                SetProperty(ref _BoundedPrices, value);
                ValidateRanges();
                BoundedPrices.ForEach(i =>
                {
                    i.PropertyChanged += ValidateRanges;
                });
                BoundedPrices.CollectionChanged += (sender, e) =>
                {
                    e.NewItems?.Cast<BoundedPriceViewModel>().ForEach(i =>
                    {
                        i.PropertyChanged += ValidateRanges;
                    });
                    NotifyPropertyChanged(nameof(BoundedPricesSorted));
                };
                updating = false;
            }
        }
        /// <summary>
        /// Re-sorted on every read; nothing is cached.
        /// </summary>
        public IOrderedEnumerable<BoundedPriceViewModel> BoundedPricesSorted => BoundedPrices.OrderBy(i => i.LowerBound);

        public bool IsReadOnly => false;
        public IEnumerable<PriceType> PriceTypeOptions
        {
            get { return GetValues<PriceType>().OrderBy(e => e.DisplayName()); }
        }
        public IEnumerable<BasedOnProperty> BasedOnPropertyOptions
        {
            get { return GetValues<BasedOnProperty>().OrderBy(e => e.DisplayName()); }
        }

        /// <summary>
        /// The signature matches PropertyChangedEventHandler so it can be subscribed directly, and
        /// the defaults allow plain calls.
        /// </summary>
        private void ValidateRanges(object sender = null, PropertyChangedEventArgs e = null)
        {
            if (updating) { return; }
            NotifyPropertyChanged(nameof(BoundedPricesSorted));
        }

        public override string DisplayText
        {
            get
            {
                return $"Set the {PriceType.DisplayName()} price by {BasedOnProperty.DisplayName()}";
            }
        }

        /// <summary>
        /// Rows are exported in collection order: sorted at load, with AddRow appending at the end.
        /// </summary>
        public SetRangeBasedPriceEffect Effect
        {
            get
            {
                return new SetRangeBasedPriceEffect(PriceType, BasedOnProperty, BoundedPrices.Select(i => new BoundedPrice(i.Amount, i.LowerBound, i.UpperBound)));
            }
        }

        public RelayCommand Remove { get; }
        public RelayCommand AddRow { get; }

        public SetRangeBasedPriceEffectViewModel(SetRangeBasedPriceEffect effect)
        {
            // A null BoundedPrices on the effect leaves the field null, and the getter then
            // supplies the default row.
            PriceType = effect.PriceType;
            BasedOnProperty = effect.BasedOnProperty;
            if (effect.BoundedPrices != null)
            {
                BoundedPrices = new ObservableCollection<BoundedPriceViewModel>(effect.BoundedPrices.Select(i => new BoundedPriceViewModel(i)).OrderBy(i => i.LowerBound));
            }
            ValidateRanges();
            Remove = new RelayCommand(RemoveExecute);
            AddRow = new RelayCommand(AddRowExecute);
        }

        public override ListingProfileActionEffect ExportEffect()
        {
            return Effect;
        }

        private void RemoveExecute(object param)
        {
            updating = true;
            if (param is BoundedPriceViewModel viewModel)
            {
                BoundedPrices.Remove(viewModel);
                // Closes the gap left by the removed row: its lower neighbour takes the removed
                // row's upper bound as its upper bound, and its upper neighbour starts one
                // BoundIncrement above that.
                var below = BoundedPrices.Below(viewModel);
                // For example, removing 10–19.999 from 0–9.999, 10–19.999, 20–open makes the lower
                // row end at 19.999 and the upper row start at 20.000.
                if (below != null) { below.UpperBound = viewModel.UpperBound; }
                var above = BoundedPrices.Above(viewModel);
                if (above != null) { above.LowerBound = viewModel.UpperBound + BoundIncrement; }
            }
            ValidateRanges();
            updating = false;
        }

        private void AddRowExecute()
        {
            updating = true;
            // Extends from the open-ended row, or from the first row if none is open-ended. The
            // getter guarantees at least one row, so last is never null.
            var last = BoundedPrices.FirstOrDefault(i => i.isUpperBound);
            if (last == null) { last = BoundedPrices.FirstOrDefault(); }
            // Starting from a single row at 0, that row becomes 0–0.999 and the new row starts at
            // 1.000 with amount 1 and no upper bound. The next call gives 1.000–1.999 and 2.000
            // onward.
            last.UpperBound = last.LowerBound + 1m - BoundIncrement;
            var newLast = new BoundedPriceViewModel(last.Amount + 1m, last.UpperBound + BoundIncrement);
            BoundedPrices.Add(newLast);
            ValidateRanges();
            updating = false;
        }
    }

    /// <summary>
    /// One price row. Both bounds are stored as nullable values: a null upper bound reads as
    /// int.MaxValue, meaning open-ended, and a null lower bound reads as 0.
    /// </summary>
    public class BoundedPriceViewModel : ViewModel
    {
        private decimal? _UpperBound;

        public decimal UpperBound
        {
            get
            {
                if (_UpperBound == null) { return int.MaxValue; }
                return (decimal)_UpperBound;
            }
            set
            {
                // A value of 0, or one within 1 of int.MaxValue, clears the bound. It bypasses
                // SetProperty, so both notifications are raised here.
                if ((value == 0) || (value >= int.MaxValue - 1M))
                {
                    _UpperBound = null;
                    NotifyPropertyChanged(nameof(UpperBound));
                    NotifyPropertyChanged(nameof(isUpperBoundNull));
                    return;
                }
                // The bound is kept at least 0.001 above the lower bound: with a lower bound of 5,
                // setting 3 stores 5.001.
                SetProperty(ref _UpperBound, Math.Max(LowerBound + 0.001M, value));
            }
        }

        private decimal? _LowerBound;
        public decimal LowerBound
        {
            get
            {
                if (_LowerBound == null) { return 0; }
                return (decimal)_LowerBound;
            }
            // Capped at 0.001 below the upper bound, so an upper bound of 10 allows at most 9.999.
            // An open upper bound makes the cap int.MaxValue minus 0.001.
            set { SetProperty(ref _LowerBound, Math.Min(Math.Abs(UpperBound - 0.001M), value)); }
        }

        private decimal _Amount;
        public decimal Amount
        {
            get { return _Amount; }
            set { SetProperty(ref _Amount, value); }
        }

        /// <summary>
        /// True only when the stored lower bound is exactly 0; a row whose lower bound was never
        /// set gives false.
        /// </summary>
        public bool isLowerBound => _LowerBound == 0;
        public bool isUpperBound => (_UpperBound == null || _UpperBound == int.MaxValue);
        public bool isUpperBoundNull => _UpperBound == null;
        /// <summary>
        /// Only middle rows, neither starting at 0 nor open-ended, can be removed.
        /// </summary>
        public bool CanRemove => !isLowerBound && !isUpperBound;

        /// <summary>
        /// The lower bound is set while the upper bound still reads as open, so it is not capped.
        /// The upper bound is then clamped above it, and a stored upper bound of 0 makes the row
        /// open-ended.
        /// </summary>
        public BoundedPriceViewModel(BoundedPrice boundedPrice)
        {
            Amount = boundedPrice.Amount;
            LowerBound = boundedPrice.LowerBound;
            UpperBound = boundedPrice.UpperBound;
        }

        public BoundedPriceViewModel(decimal amount, decimal lower)
        {
            Amount = amount;
            LowerBound = lower;
        }

        /// <summary>
        /// Clamps upper to lower + 0.001 before the setter applies the same clamp.
        /// </summary>
        public BoundedPriceViewModel(decimal amount, decimal lower, decimal upper)
        {
            Amount = amount;
            LowerBound = lower;
            UpperBound = Math.Max(lower + 0.001M, upper);
        }

        /// <summary>
        /// Sets this row's lower bound to the other row's upper bound exactly, with no
        /// BoundIncrement added.
        /// </summary>
        public void SetLowerBound(BoundedPriceViewModel price)
        {
            LowerBound = price.UpperBound;
        }
        public void SetUpperBound(BoundedPriceViewModel price)
        {
            UpperBound = price.LowerBound;
        }
    }
}
