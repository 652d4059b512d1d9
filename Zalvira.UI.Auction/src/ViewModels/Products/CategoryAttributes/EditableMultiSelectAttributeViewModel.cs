/*
 * Multi-select attribute editor whose options start as the attribute's values and grow when the
 * user adds text or a saved ProductAttribute names an unknown value. Each added option is hooked,
 * so adding or toggling it refreshes DisplayText and NumberOfSelections and revalidates
 * SelectedOption against the minimum count. FilteredOptions holds the options matching
 * SearchQuery; it is set directly once and later recomputed on a background task.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Core;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;

using Attribute = Zalvira.WCF.Metadata.Biz.Attribute;

namespace Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes
{
	public class EditableMultiSelectAttributeViewModel : AttributeViewModel
	{
		public EditableMultiSelectAttributeViewModel(Attribute attribute) : base(attribute)
		{
			this._options = new ObservableCollection<EditableMultiSelectAttributeValueViewModel>();
			// The handler is attached before seeding so the attribute's own values are hooked too;
			// only Add actions are handled, so removals neither unhook options nor refresh the
			// counts.
			this._options.CollectionChanged += (sender, e) =>
			{
				if (e.Action == NotifyCollectionChangedAction.Add)
				{
					// watch out for subsequent changes in the selection
					foreach (EditableMultiSelectAttributeValueViewModel vm in e.NewItems)
					{
						// Detaching first keeps an option added twice from being hooked twice.
						vm.PropertyChanged -= Vm_PropertyChanged;
						vm.PropertyChanged += Vm_PropertyChanged;
					}

					NotifyPropertyChanged(nameof(DisplayText));
					NotifyPropertyChanged(nameof(this.NumberOfSelections));
					this.ValidateProperty(nameof(SelectedOption));
				}
			};

			// seed this with items from the provided attribute.
			foreach (var item in attribute.Values.Select(av => new EditableMultiSelectAttributeValueViewModel(av.Value)).ToObservableCollection())
			{
				// add to our UI collection
				this._options.Add(item);
			}

			// CanExecute is false for null or empty AddText, since a null length compares as
			// false.
			this.AddCommand = new RelayCommand(() => AddCommandExecute(), () => { return this.AddText?.Length > 0; });

			this.FilteredOptions = new NotifyTask<IReadOnlyList<EditableMultiSelectAttributeValueViewModel>>();

			// The first result is set synchronously, with SearchQuery still null, so every option
			// is listed.
			this.FilteredOptions.SetResult(GetLatestFilteredResults(this._options));

			this.ValidateProperty(nameof(SelectedOption));
		}

		private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(EditableMultiSelectAttributeValueViewModel.IsSelected))
			{
				NotifyPropertyChanged(nameof(DisplayText));
				NotifyPropertyChanged(nameof(this.NumberOfSelections));
				this.ValidateProperty(nameof(SelectedOption));
			}
		}

		private ObservableCollection<EditableMultiSelectAttributeValueViewModel> _options { get; }

		public override List<ProductAttribute> GetSelectedProductAttributes()
		{
			return this._options
				.Where(vm => vm.IsSelected)
				.Select(vm => new ProductAttribute(Attribute.AttributeID, Name, vm.Name))
				.ToList();
		}

		public override void SelectProductAttribute(ProductAttribute productAttribute)
		{
			if (productAttribute == null)
			{
				throw new ArgumentNullException(nameof(productAttribute));
			}

			if (productAttribute.Value == null)
			{
				return;
			}

			var association = this._options.FirstOrDefault(mv => mv.Name == productAttribute.Value);

			// An unknown value becomes a new option and the filtered list is rebuilt; setting
			// IsSelected below then updates DisplayText, the count and validation through
			// Vm_PropertyChanged.
			if (association == null)
			{
				association = new EditableMultiSelectAttributeValueViewModel(productAttribute.Value);
				this._options.Add(association);
				RefreshFilteredResults();
			}

			association.IsSelected = true;
		}

		/// <summary>
		/// The validator ignores the property's value and checks only the selection count, which is
		/// why SelectedOption is revalidated on every add or toggle.
		/// </summary>
		[CustomValidation(typeof(EditableMultiSelectAttributeViewModel), "ValidateSelectedOption")]
		public object SelectedOption
		{
			get { return this._SelectedOption; }
			set { SetProperty(ref this._SelectedOption, value); }
		}

		private object _SelectedOption;

		public string DisplayText => string.Join(", ", this._options.Where(vm => vm.IsSelected).Select(vm => vm.Name));

		public string AddText
		{
			get { return this._AddText; }
			set { SetProperty(ref this._AddText, value); }
		}
		
		private string _AddText;

		public string SearchQuery
		{
			get { return this._SearchQuery; }
			set
			{
				if (this.SetProperty(ref this._SearchQuery, value))
				{
					RefreshFilteredResults();
				}
			}
		}

		private string _SearchQuery;

		public int NumberOfSelections => this._options.Count(kvo => kvo.IsSelected);

		public NotifyTask<IReadOnlyList<EditableMultiSelectAttributeValueViewModel>> FilteredOptions { get; }

		public static ValidationResult ValidateSelectedOption(object value, ValidationContext validationContext)
		{
			var viewModel = (EditableMultiSelectAttributeViewModel)validationContext.ObjectInstance;

			// MinValues comes from the first rule; e.g. 3 with one option selected returns "At
			// least 3 selections are required", and 0 always succeeds.
			var numValues = viewModel.Attribute.ValidationRules[0].MinValues;
			if (numValues > viewModel.NumberOfSelections)
			{
				if (numValues == 1)
				{
					return new ValidationResult("At least 1 selection is required");
				}
				
				return new ValidationResult($"At least {numValues} selections are required");
			}
			
			return ValidationResult.Success;
		}

		public RelayCommand AddCommand { get; }

		private void AddCommandExecute()
		{
			this._options.Add(new EditableMultiSelectAttributeValueViewModel(this.AddText) { IsSelected = true });
			this.AddText = null;
			
			// Clearing a non-null SearchQuery refreshes through its setter; an already-null query
			// would not change, so the refresh is called directly.
			if (this.SearchQuery == null)
			{
				this.RefreshFilteredResults();
			}
			else
			{
				this.SearchQuery = null;	
			}
		}

		private void RefreshFilteredResults()
		{
			// Filtering runs on a background task over a snapshot of the collection.
			var snapshot = this._options.ToList();
			// Each refresh starts its own task for WatchTask; options added after the copy appear
			// only in a later refresh.
			this.FilteredOptions
			.WatchTask(Task.Run(() => GetLatestFilteredResults(snapshot)));
		}

		private IReadOnlyList<EditableMultiSelectAttributeValueViewModel> GetLatestFilteredResults(IEnumerable<EditableMultiSelectAttributeValueViewModel> options)
		{
			// Matching is a lowercase substring test, so an empty query matches every option; e.g.
			// "RED" becomes "red" and matches "Dark Red".
			var query = this.SearchQuery?.ToLower() ?? string.Empty;
			return options.Where(kvo => kvo.Name.ToLower().Contains(query)).ToList();
		}
	}
}
