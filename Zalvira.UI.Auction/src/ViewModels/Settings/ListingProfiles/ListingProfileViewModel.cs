/*
 * Backs the dialog that edits one listing profile. The constructor copies the supplied profile's
 * plain values and actions into bindable properties. OnLoadDataAsync, or the smaller
 * LoadPreviewDataAsync, then fetches option lists from the auction service client and selects the
 * entries whose IDs match the original profile. The user edits values and adds, removes, moves or
 * duplicates actions through commands bound to private methods. SaveAsync validates and builds a
 * new ListingProfile from the current state. It warns about category defaults shared with other
 * profiles, blocks auction actions when multi-quantity products use the profile, sends the result
 * and closes the dialog with the profile the service returns.
 */
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Categories;
using MivoTec.Common;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles
{
	/// <summary>
	/// Dialog view model whose result type is ListingProfile, handed back through
	/// OnCloseDialogRequest when a save succeeds.
	/// </summary>
	public class ListingProfileViewModel : DialogViewModel<ListingProfile>
	{
		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly Zalvira.UI.ViewModels.IPresentation presentation;
		/// <summary>
		/// Kept for the values the constructor does not copy into properties: the policy,
		/// scheduling, delay and sub-status IDs matched during loading, the saved HTML template
		/// choices, ListingProfileID and IsDefault.
		/// </summary>
		private readonly ListingProfile originalListingProfile;

		#region metadata fields
		private string _Name;
		private List<ListingBusinessPolicy> _DefaultPaymentPolicyOptions;
		private ListingBusinessPolicy _SelectedDefaultPaymentPolicy;
		private List<ListingBusinessPolicy> _DefaultShippingPolicyOptions;
		private ListingBusinessPolicy _SelectedDefaultShippingPolicy;
		/// <summary>
		/// The true initial value is overwritten in the constructor by the profile's own setting.
		/// </summary>
		private bool _AutoSelectShippingPolicyFromWeightBasedRules = true;
		private List<ListingBusinessPolicy> _DefaultReturnPolicyOptions;
		private ListingBusinessPolicy _SelectedDefaultReturnPolicy;
		private List<SchedulingProfile> _DefaultSchedulingProfileOptions;
		private SchedulingProfile _SelectedDefaultSchedulingProfile;
		private IReadOnlyList<KeyValueOption<ProductActiveUnsoldSubStatus>> _EndOfProfileActiveUnsoldSubStatusOptions;
		private KeyValueOption<ProductActiveUnsoldSubStatus> _SelectedEndOfProfileActiveUnsoldSubStatus;
		private IReadOnlyList<KeyValueOption<decimal>> _DelayOptions;
		private KeyValueOption<decimal> _SelectedDelayOption;
		private bool _Enabled;
		#endregion

		#region metadata properties
		/// <summary>
		/// Uses SetPropertyAndValidate rather than SetProperty, tying the Required rule to each
		/// change of Name.
		/// </summary>
		[Required(ErrorMessage = "Name is required")]
		public string Name { get => _Name; set => SetPropertyAndValidate(ref _Name, value); }
		public List<ListingBusinessPolicy> DefaultPaymentPolicyOptions
		{
			get => _DefaultPaymentPolicyOptions;
			private set => SetProperty(ref _DefaultPaymentPolicyOptions, value);
		}
		public ListingBusinessPolicy SelectedDefaultPaymentPolicy
		{
			get => _SelectedDefaultPaymentPolicy;
			set => SetProperty(ref _SelectedDefaultPaymentPolicy, value);
		}
		public List<ListingBusinessPolicy> DefaultShippingPolicyOptions
		{
			get => _DefaultShippingPolicyOptions;
			private set => SetProperty(ref _DefaultShippingPolicyOptions, value);
		}
		public ListingBusinessPolicy SelectedDefaultShippingPolicy
		{
			get => _SelectedDefaultShippingPolicy;
			set => SetProperty(ref _SelectedDefaultShippingPolicy, value);
		}
		public bool AutoSelectShippingPolicyFromWeightBasedRules
		{
			get => _AutoSelectShippingPolicyFromWeightBasedRules;
			set => SetProperty(ref _AutoSelectShippingPolicyFromWeightBasedRules, value);
		}
		public List<ListingBusinessPolicy> DefaultReturnPolicyOptions
		{
			get => _DefaultReturnPolicyOptions;
			set => SetProperty(ref _DefaultReturnPolicyOptions, value);
		}
		public ListingBusinessPolicy SelectedDefaultReturnPolicy
		{
			get => _SelectedDefaultReturnPolicy;
			set => SetProperty(ref _SelectedDefaultReturnPolicy, value);
		}
		public List<SchedulingProfile> DefaultSchedulingProfileOptions
		{
			// Lazily creates an empty list, so reads before loading get an empty list instead of
			// null; the other option lists stay null until a load method runs.
			get => _DefaultSchedulingProfileOptions ?? (_DefaultSchedulingProfileOptions = new List<SchedulingProfile>());
			set => SetProperty(ref _DefaultSchedulingProfileOptions, value);
		}
		public SchedulingProfile SelectedDefaultSchedulingProfile
		{
			get => _SelectedDefaultSchedulingProfile;
			set => SetProperty(ref _SelectedDefaultSchedulingProfile, value);
		}
		public IReadOnlyList<KeyValueOption<ProductActiveUnsoldSubStatus>> EndOfProfileActiveUnsoldSubStatusOptions
		{
			get => _EndOfProfileActiveUnsoldSubStatusOptions;
			private set => SetProperty(ref _EndOfProfileActiveUnsoldSubStatusOptions, value);
		}
		public KeyValueOption<ProductActiveUnsoldSubStatus> SelectedEndOfProfileActiveUnsoldSubStatus
		{
			get => _SelectedEndOfProfileActiveUnsoldSubStatus;
			set => SetProperty(ref _SelectedEndOfProfileActiveUnsoldSubStatus, value);
		}
		public IReadOnlyList<KeyValueOption<decimal>> DelayOptions
		{
			get => _DelayOptions;
			set => SetProperty(ref _DelayOptions, value);
		}
		public KeyValueOption<decimal> SelectedDelayOption
		{
			get => _SelectedDelayOption;
			set => SetProperty(ref _SelectedDelayOption, value);
		}
		/// <summary>
		/// These auto-properties raise no change notification; the constructor sets them once and
		/// SaveAsync reads them back.
		/// </summary>
		public decimal DefaultStartPrice { get; set; }
		public decimal DefaultPriceIncrement { get; set; }
		public decimal DefaultSgwShippingCharge { get; set; }
		public decimal DefaultSgwHandlingCharge { get; set; }
		public bool DefaultSgwCombineShipping { get; set; }
		public bool DefaultSgwIncludeInsurance { get; set; }
		public decimal DefaultBIN { get; set; }
		public string TitleTemplate { get; set; }
		public decimal? DefaultPadding { get; set; }
		/// <summary>
		/// The attribute routes validation of the collection to the static ValidateActionViewModels
		/// method below.
		/// </summary>
		[CustomValidation(typeof(ListingProfileViewModel), nameof(ValidateActionViewModels))]
		public ObservableCollection<ListingProfileActionViewModel> ActionViewModels { get; }
		/// <summary>
		/// Enforces at least one action: after the last action is removed this returns an error, so
		/// Validate in SaveAsync fails and the save stops.
		/// </summary>
		public static ValidationResult ValidateActionViewModels(ObservableCollection<ListingProfileActionViewModel> value, ValidationContext _)
		{
			if (value.Count == 0)
			{
				return new ValidationResult("At least one action is required");
			}

			return ValidationResult.Success;
		}
		/// <summary>
		/// Null until OnLoadDataAsync assigns it. Because the setter raises no notification, that
		/// method calls NotifyPropertyChanged itself.
		/// </summary>
		public IReadOnlyList<ListingProfileHtmlTemplateDefaultViewModel> HtmlTemplateDefaultViewModels { get; private set; }
		public ListingProfileCategoryMappingViewModel CategoryMappingViewModel { get; }
		/// <summary>
		/// These flags are read from the client's Neatoken on every get and raise no change
		/// notification.
		/// </summary>
		public bool DisplaySGW { get => auctionServiceClient.Neatoken.IsAuctionSgwEnabled; }
		public bool DisplayShopify { get => auctionServiceClient.Neatoken.IsAuctionShopifyEnabled; }
		/// <summary>
		/// Shown when either of the two flags is set.
		/// </summary>
		public bool DisplayEbay { get => auctionServiceClient.Neatoken.IsAuctionsEnabled || auctionServiceClient.Neatoken.IsAuctionSgwEnabled; }
		public bool Enabled { get => _Enabled; set => SetProperty(ref _Enabled, value); }
		public override string DialogTitle { get => "Edit Listing Profile"; }
		#endregion

		/// <summary>
		/// Throws ArgumentNullException for a null client, presentation or profile; categoryTree is
		/// passed on to the category mapping view model without a check.
		/// </summary>
		public ListingProfileViewModel(IAuctionServiceClient auctionServiceClient, Zalvira.UI.ViewModels.IPresentation presentation, ICategoryTree categoryTree, ListingProfile listingProfile)
		{
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

			originalListingProfile = listingProfile ?? throw new ArgumentNullException(nameof(listingProfile));

			#region metadata properties
			Name = listingProfile.Name;
			DefaultStartPrice = listingProfile.DefaultStartPrice;
			DefaultPriceIncrement = listingProfile.DefaultPriceIncrement;
			DefaultSgwShippingCharge = listingProfile.DefaultSgwShippingCharge;
			DefaultSgwHandlingCharge = listingProfile.DefaultSgwHandlingCharge;
			DefaultBIN = listingProfile.DefaultBIN;
			TitleTemplate = listingProfile.TitleTemplate;
			DefaultSgwCombineShipping = listingProfile.DefaultSgwCombineShipping;
			DefaultSgwIncludeInsurance = listingProfile.DefaultSgwIncludeInsurance;
			DefaultPadding = listingProfile.DefaultPadding;
			Enabled = listingProfile.Enabled;
			AutoSelectShippingPolicyFromWeightBasedRules = listingProfile.AutoSelectShippingPolicyFromWeightBasedRules;

			// Existing actions are registered here directly because CollectionChanged does not
			// fire for items already present. The handler subscribed next keeps later additions
			// and removals registered.
			ActionViewModels = listingProfile.Actions.Select(lpa => new ListingProfileActionViewModel(lpa, auctionServiceClient, presentation)).ToObservableCollection();
			RegisterChildViewModels(ActionViewModels);
			ActionViewModels.CollectionChanged += ActionViewModels_CollectionChanged;

			CategoryMappingViewModel = new ListingProfileCategoryMappingViewModel(categoryTree, listingProfile.CategoryDefaults);
			#endregion

			#region view model commands
			SaveCommand = new AsyncCommand(SaveAsync);
			// Cancel closes with true and no result; SaveAsync closes with false and the saved
			// profile.
			CancelCommand = new RelayCommand(_ => OnCloseDialogRequest(true));
			// Command parameters are cast directly, so a parameter of the wrong type throws
			// InvalidCastException when the command runs.
			AddActionCommand = new RelayCommand(param => AddAction((ListingProfileActionType)param));
			RemoveActionCommand = new RelayCommand(param => RemoveAction((ListingProfileActionViewModel)param));
			MoveActionDownCommand = new RelayCommand(param => MoveActionDown((ListingProfileActionViewModel)param));
			MoveActionUpCommand = new RelayCommand(param => MoveActionUp((ListingProfileActionViewModel)param));
			DuplicateActionCommand = new RelayCommand(param => DuplicateAction((ListingProfileActionViewModel)param));
			#endregion
		}

		/// <summary>
		/// Keeps child view model registration in step with the collection: added items are
		/// registered and removed items deregistered.
		/// </summary>
		private void ActionViewModels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				RegisterChildViewModels(e.NewItems.Cast<ListingProfileActionViewModel>());
			}

			if (e.OldItems != null)
			{
				DeregisterChildViewModels(e.OldItems.Cast<ListingProfileActionViewModel>());
			}
		}

		/// <summary>
		/// Loads the option lists used by the dialog. If the client has no Neatoken and
		/// authentication fails, an alert is shown and every option list except the scheduling
		/// profiles stays null.
		/// </summary>
		protected override async Task OnLoadDataAsync()
		{
			#region authenticate

			if (auctionServiceClient.Neatoken == null)
			{
				if (!await auctionServiceClient.TryAuthenticateAsync())
				{
					await presentation.ShowAlertAsync("Unable to authenticate user token to load listing profile. If this issue persists, please contact Belrifen Support!");
					return;
				}
			}

			#endregion

			#region set metadata

			// One call returns every business policy, which is then split by type into the three
			// option lists.
			var policies = await auctionServiceClient.GetListingBusinessPoliciesAsync();
			DefaultPaymentPolicyOptions = policies.Where(bp => bp.Type == ListingBusinessPolicyType.Payment).ToList();
			DefaultReturnPolicyOptions = policies.Where(bp => bp.Type == ListingBusinessPolicyType.Return).ToList();
			DefaultShippingPolicyOptions = policies.Where(bp => bp.Type == ListingBusinessPolicyType.Shipping).ToList();

			// Selections are matched by ID; a profile whose stored ID is not in the list gets a
			// null selection.
			SelectedDefaultPaymentPolicy = DefaultPaymentPolicyOptions.FirstOrDefault(p => p.ListingBusinessPolicyID == originalListingProfile.DefaultPaymentPolicyID);
			SelectedDefaultReturnPolicy = DefaultReturnPolicyOptions.FirstOrDefault(p => p.ListingBusinessPolicyID == originalListingProfile.DefaultReturnPolicyID);
			SelectedDefaultShippingPolicy = DefaultShippingPolicyOptions.FirstOrDefault(p => p.ListingBusinessPolicyID == originalListingProfile.DefaultShippingPolicyID);

			DefaultSchedulingProfileOptions = await auctionServiceClient.GetSchedulingProfilesAsync();
			SelectedDefaultSchedulingProfile = DefaultSchedulingProfileOptions.FirstOrDefault(p => p.SchedulingProfileID == originalListingProfile.DefaultSchedulingProfileID);

			DelayOptions = OptionsProvider.GetDelayOptions();
			// Falls back to the first delay option when the profile's stored delay matches none of
			// the offered values.
			SelectedDelayOption = DelayOptions.FirstOrDefault(o => o.Value == originalListingProfile.DefaultDelay) ?? DelayOptions.First();

			// Builds one option per enum value, ordered by DisplayOrder and labelled with
			// DisplayName.
			EndOfProfileActiveUnsoldSubStatusOptions = EnumEx.GetValues<ProductActiveUnsoldSubStatus>().OrderBy(x => x.DisplayOrder()).SelectToList(x => new KeyValueOption<ProductActiveUnsoldSubStatus>(x.DisplayName(), x));
			SelectedEndOfProfileActiveUnsoldSubStatus = EndOfProfileActiveUnsoldSubStatusOptions.SingleOrDefault(x => x.Value == originalListingProfile.EndOfProfileActiveUnsoldSubStatus);

			#region Load html template default options

			var templates = await auctionServiceClient.GetHtmlTemplatesAsync();
			// Only enabled templates are offered as choices.
			templates = templates.Where(i => i.Enabled).ToList();

			// Starts with one template default per marketplace except None, then drops each
			// marketplace whose feature flag on the Neatoken is off.
			HtmlTemplateDefaultViewModels = EnumEx.GetValues<AuctionTypes>().Where(at => at != AuctionTypes.None).Select(at => new ListingProfileHtmlTemplateDefaultViewModel(at, templates)).ToList();

			if (!auctionServiceClient.Neatoken.IsAuctionSgwEnabled)
			{
				HtmlTemplateDefaultViewModels = HtmlTemplateDefaultViewModels.Where(at => at.Marketplace != AuctionTypes.Belrifen_GoodwillWarehouse).ToList();
			}

			if (!auctionServiceClient.Neatoken.IsAuctionShopifyEnabled)
			{
				HtmlTemplateDefaultViewModels = HtmlTemplateDefaultViewModels.Where(at => at.Marketplace != AuctionTypes.Shopify).ToList();
			}

			if (!auctionServiceClient.Neatoken.IsAuctionGoodwillFindsEnabled)
			{
				HtmlTemplateDefaultViewModels = HtmlTemplateDefaultViewModels.Where(at => at.Marketplace != AuctionTypes.GoodwillFinds).ToList();
			}

			// Reapplies saved template choices. A choice for a marketplace that was filtered out
			// is skipped, and one whose template is disabled or missing leaves the selection null.
			foreach (var htmlTemplateDefault in originalListingProfile.HtmlTemplateDefaults)
			{
				var htmlTemplateDefaultViewModel = HtmlTemplateDefaultViewModels.FirstOrDefault(vm => vm.Marketplace == htmlTemplateDefault.Marketplace);

				if (htmlTemplateDefaultViewModel != null)
				{
					htmlTemplateDefaultViewModel.SelectedHtmlTemplate = htmlTemplateDefaultViewModel.HtmlTemplateOptions.FirstOrDefault(hto => hto.HtmlTemplateID == htmlTemplateDefault.HtmlTemplateID);
				}
			}

			// Needed because HtmlTemplateDefaultViewModels is a plain auto-property that does not
			// notify on assignment.
			NotifyPropertyChanged(nameof(HtmlTemplateDefaultViewModels));

			#endregion

			#endregion
		}

		/// <summary>
		/// Uses the same authentication step as OnLoadDataAsync, but fetches policies with the
		/// argument true and loads only policies and scheduling profiles. Delay, sub-status and
		/// template options are left as they are.
		/// </summary>
		public async Task LoadPreviewDataAsync()
		{
			#region authenticate

			if (auctionServiceClient.Neatoken == null)
			{
				if (!await auctionServiceClient.TryAuthenticateAsync())
				{
					await presentation.ShowAlertAsync("Unable to authenticate user token to load listing profile. If this issue persists, please contact Belrifen Support!");
					return;
				}
			}

			#endregion

			#region set metadata

			var policies = await auctionServiceClient.GetListingBusinessPoliciesAsync(true);
			DefaultPaymentPolicyOptions = policies.Where(bp => bp.Type == ListingBusinessPolicyType.Payment).ToList();
			DefaultReturnPolicyOptions = policies.Where(bp => bp.Type == ListingBusinessPolicyType.Return).ToList();
			DefaultShippingPolicyOptions = policies.Where(bp => bp.Type == ListingBusinessPolicyType.Shipping).ToList();

			// Here the selection is looked up in the full policy list rather than in the per-type
			// lists built just above.
			SelectedDefaultPaymentPolicy = policies.FirstOrDefault(p => p.ListingBusinessPolicyID == originalListingProfile.DefaultPaymentPolicyID);
			SelectedDefaultReturnPolicy = policies.FirstOrDefault(p => p.ListingBusinessPolicyID == originalListingProfile.DefaultReturnPolicyID);
			SelectedDefaultShippingPolicy = policies.FirstOrDefault(p => p.ListingBusinessPolicyID == originalListingProfile.DefaultShippingPolicyID);

			DefaultSchedulingProfileOptions = await auctionServiceClient.GetSchedulingProfilesAsync();
			SelectedDefaultSchedulingProfile = DefaultSchedulingProfileOptions.FirstOrDefault(p => p.SchedulingProfileID == originalListingProfile.DefaultSchedulingProfileID);

			#endregion
		}

		/// <summary>
		/// Runs the save pipeline. Each early return leaves the dialog open without a result.
		/// </summary>
		private async Task SaveAsync()
		{
			if (!Validate())
			{
				return;
			}

			#region compose metadata
			// A new ListingProfile is built rather than editing originalListingProfile, so an
			// abandoned save leaves the original untouched.
			var profile = new ListingProfile
			{
				Name = Name,
				ListingProfileID = originalListingProfile.ListingProfileID // will be 0 (zero) if being created; non-zero if being updated
			};

			profile.Actions = ActionViewModels.Select(avm => avm.ExportResult()).ToList();
			// Each category selection in the mapping view model becomes one category default on
			// the profile.
			profile.CategoryDefaults = CategoryMappingViewModel.CategorySelectionViewModels
				.Select(csvm => new ListingProfileCategoryDefault(csvm.SelectedCategory.CategoryID))
				.ToList();
			profile.DefaultPaymentPolicyID = SelectedDefaultPaymentPolicy?.ListingBusinessPolicyID;
			profile.DefaultReturnPolicyID = SelectedDefaultReturnPolicy?.ListingBusinessPolicyID;
			profile.DefaultShippingPolicyID = SelectedDefaultShippingPolicy?.ListingBusinessPolicyID;
			profile.AutoSelectShippingPolicyFromWeightBasedRules = AutoSelectShippingPolicyFromWeightBasedRules;
			profile.DefaultSchedulingProfileID = SelectedDefaultSchedulingProfile?.SchedulingProfileID;
			profile.DefaultStartPrice = DefaultStartPrice;
			profile.DefaultPadding = DefaultPadding;
			profile.DefaultPriceIncrement = DefaultPriceIncrement;
			profile.DefaultSgwShippingCharge = DefaultSgwShippingCharge;
			profile.DefaultSgwHandlingCharge = DefaultSgwHandlingCharge;
			profile.DefaultBIN = DefaultBIN;
			profile.TitleTemplate = TitleTemplate;
			profile.DefaultSgwCombineShipping = DefaultSgwCombineShipping;
			profile.DefaultSgwIncludeInsurance = DefaultSgwIncludeInsurance;
			profile.DefaultDelay = SelectedDelayOption.Value;
			profile.EndOfProfileActiveUnsoldSubStatus = SelectedEndOfProfileActiveUnsoldSubStatus.Value;
			// If the template defaults were never loaded, the profile is sent with null
			// HtmlTemplateDefaults.
			profile.HtmlTemplateDefaults = HtmlTemplateDefaultViewModels?.Select(htdvm => new ListingProfileHtmlTemplateDefault(htdvm.Marketplace, htdvm.SelectedHtmlTemplate?.HtmlTemplateID)).ToList();
			// IsDefault is carried over from the original because this dialog does not edit it.
			profile.IsDefault = originalListingProfile.IsDefault;
			profile.Enabled = Enabled;
			#endregion

			#region check existing listingprofiles for category defaults

			// get all listing profiles, excluding the one being saved
			var existingProfiles = await auctionServiceClient.GetListingProfilesAsync();

			// For each category default, collects existing profiles that share that category.
			// Distinct drops profiles matched more than once, and the ID filter drops the profile
			// being saved. Example: saving profile 7 with categories A and B, where profile 3
			// holds A and B and the stored profile 7 holds A, yields 3, 3, 7, then 3, 7, then only
			// 3.
			var profilesWithMatchingCategories = profile.CategoryDefaults.SelectMany(categoryDefault => existingProfiles.Where(lp => lp.CategoryDefaults.FirstOrDefault(cd => cd.CategoryID == categoryDefault.CategoryID) != null)).Distinct().Where(lp => lp.ListingProfileID != profile.ListingProfileID);

			if (profilesWithMatchingCategories.Count() > 0)
			{
				// The alert lists the conflicting profile names; answering no abandons the save.
				var result = await presentation.ShowAlertYesNoAsync("One or more existing listing profiles are already assigned to one of the same category defaults. When multiple profiles are assigned to the same category, they are not automatically selected when that category is selected while editing a product.\n\nConflicting Profiles:\n" + string.Join("\n", profilesWithMatchingCategories.Select(lp => lp.Name)) + "\n\nContinue with save?");

				if (!result)
				{
					return;
				}
			}

			#endregion

			#region check existing multi-quantities with new auction-based settings

			// Counts auction actions in the edited list, not in the stored profile.
			var auctionActionCount = ActionViewModels.Count(avm => avm.ActionType == ListingProfileActionType.AuctionAction);

			if (auctionActionCount > 0)
			{
				// Asks for products with quantity of at least two that use this profile's ID. The
				// limit of 5 caps how many are listed in the alert.
				var products = await auctionServiceClient.GetProductsAsync(ProductFilterMode.Query, new InventoryQuery
				{
					ProductQuantityMin = 2,
					ListingProfileID = originalListingProfile.ListingProfileID
				}, limit: 5);

				if (products.Count > 0)
				{
					// Each line reads like "pid:42 - Title"; after the alert the save is
					// abandoned.
					var productInfo = string.Join("\n", products.Select(p => $"pid:{p.ProductID.Value} - {p.Title}").ToArray());

					await presentation.ShowAlertAsync($"This listing profile includes auction-style actions which cannot be used with multi-quantity products. There are currently multi-quantity products using this profile. Please remove the auction action to save.\n\nBelow are some of the products with multi-quantity violating this constraint:\n\n" + productInfo);
					return;
				}
			}

			#endregion

			#region save

			// The service's returned profile replaces the local one and becomes the dialog result.
			profile = await auctionServiceClient.UpdateListingProfileAsync(profile);

			OnCloseDialogRequest(false, profile);

			#endregion
		}

		/// <summary>
		/// Appends a new action of the given type. Re-running validation afterwards lets the
		/// at-least-one-action error clear once an action exists.
		/// </summary>
		private void AddAction(ListingProfileActionType actionType)
		{
			var newModel = new ListingProfileAction(actionType);

			ActionViewModels.Add(new ListingProfileActionViewModel(newModel, auctionServiceClient, presentation));

			ValidateProperties();
		}

		private void RemoveAction(ListingProfileActionViewModel actionViewModel)
		{
			if (actionViewModel == null) throw new ArgumentNullException(nameof(actionViewModel));

			ActionViewModels.Remove(actionViewModel);
		}

		private void MoveActionDown(ListingProfileActionViewModel actionViewModel)
		{
			if (actionViewModel == null) throw new ArgumentNullException(nameof(actionViewModel));
			if (!ActionViewModels.Contains(actionViewModel)) throw new InvalidOperationException("ActionViewModels does not contain the supplied action view model");

			var index = ActionViewModels.IndexOf(actionViewModel);

			// Clamped to the last index, so the bottom item stays in place. With 3 items and index
			// 2, the call is Move(2, 2).
			ActionViewModels.Move(index, Math.Min(ActionViewModels.Count - 1, index + 1));
		}

		private void MoveActionUp(ListingProfileActionViewModel actionViewModel)
		{
			if (actionViewModel == null) throw new ArgumentNullException(nameof(actionViewModel));
			if (!ActionViewModels.Contains(actionViewModel)) throw new InvalidOperationException("ActionViewModels does not contain the supplied action view model");

			var index = ActionViewModels.IndexOf(actionViewModel);

			// Clamped to zero, so moving the top item calls Move(0, 0) and nothing changes.
			ActionViewModels.Move(index, Math.Max(0, index - 1));
		}

		private void DuplicateAction(ListingProfileActionViewModel actionViewModel)
		{
			if (actionViewModel == null) throw new ArgumentNullException(nameof(actionViewModel));
			if (!ActionViewModels.Contains(actionViewModel)) throw new InvalidOperationException("ActionViewModels does not contain the supplied action view model");
			
			// ExportResult builds an action model from the current edits. Copy is applied to it
			// before wrapping, and the duplicate is appended at the end of the list rather than
			// next to its source.
			var original = actionViewModel.ExportResult();
			ActionViewModels.Add(new ListingProfileActionViewModel(original.Copy(), auctionServiceClient, presentation));
		}

		#region commands
		/// <summary>
		/// Every command is created once in the constructor and bound to the private methods above.
		/// </summary>
		public AsyncCommand SaveCommand { get; }
		public RelayCommand CancelCommand { get; }
		public ICommand AddActionCommand { get; }
		public ICommand RemoveActionCommand { get; }
		public ICommand MoveActionDownCommand { get; }
		public ICommand MoveActionUpCommand { get; }
		public ICommand DuplicateActionCommand { get; }
		#endregion
	}
}
