/*
 * Edits a working copy of a listing business policy in a dialog and saves it through the auction
 * service client. The constructor copies the original's name, weights and enabled flag into
 * bindable properties. It also builds a separate working policy with its own marketplace links.
 * OnLoadDataAsync, which the type setter also starts, clears and refetches the SGW, eBay and
 * Shopify option lists and resets the shipping type and weight checkboxes from the original.
 * SaveAsync validates, writes the bound values onto the working policy, sends it to the service
 * and closes the dialog with the returned policy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MivoTec.Common;
using MivoTec.Common.Auction;
using Zalvira.Biz.Common;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Core;
using System.ComponentModel.DataAnnotations;
using Zalvira.UI.Auction.Models.LocalPersistence;
using System.Linq;

namespace Zalvira.UI.Auction.ViewModels.Settings.BusinessPolicies
{
	public class BusinessPolicyViewModel : DialogViewModel<ListingBusinessPolicy>
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        /// <summary>
        /// Source of the starting values; nothing here writes to it, and OnLoadDataAsync rereads
        /// its shipping type and weights on every reload.
        /// </summary>
        private readonly ListingBusinessPolicy originalBusinessPolicy;
        private readonly IAppstate appstate;

        /// <summary>
        /// Working copy that receives the edits, is sent on save, and is then replaced by what the
        /// service returns.
        /// </summary>
        private ListingBusinessPolicy _ListingBusinessPolicy;

        private ListingBusinessPolicy ListingBusinessPolicy { get => _ListingBusinessPolicy; set => SetProperty(ref _ListingBusinessPolicy, value, nameof(ListingBusinessPolicy)); }

        private string _Name;
        [Required(ErrorMessage = "Name is required")]
        public string Name { get => _Name; set => SetPropertyAndValidate(ref _Name, value, nameof(Name)); }
        private decimal? _MinWeight;
        public decimal? MinWeight { get => _MinWeight; set => SetProperty(ref _MinWeight, value, nameof(MinWeight)); }
        private decimal? _MaxWeight;
        public decimal? MaxWeight { get => _MaxWeight; set => SetProperty(ref _MaxWeight, value, nameof(MaxWeight)); }
        private bool _MinWeightEnabled;
        public bool MinWeightEnabled
        {
            get => _MinWeightEnabled;
            set
            {
                SetProperty(ref _MinWeightEnabled, value, nameof(MinWeightEnabled));

                // Unchecking clears the weight so no bound is saved for it; checking again leaves
                // MinWeight null until the user enters a value.
                if (!MinWeightEnabled)
                    MinWeight = null;
            }
        }
        private bool _MaxWeightEnabled;
        public bool MaxWeightEnabled
        {
            get => _MaxWeightEnabled;
            set
            {
                SetProperty(ref _MaxWeightEnabled, value, nameof(MaxWeightEnabled));

                // Same rule as MinWeightEnabled: unchecking sets MaxWeight to null.
                if (!MaxWeightEnabled)
                    MaxWeight = null;
            }
        }

        private bool _Enabled;
        public bool Enabled { get => _Enabled; set { SetProperty(ref _Enabled, value, nameof(Enabled)); } }

        public ListingBusinessPolicyType ListingBusinessPolicyType
        {
            get => ListingBusinessPolicy.Type;
            // The type is written straight into the working policy, and the reload is not awaited,
            // so option lists for the new type arrive later. That reload also resets the shipping
            // type and weight checkboxes from the original policy, not from the current edits.
            set
            {
                ListingBusinessPolicy.Type = value;
                RunTaskAndForget(OnLoadDataAsync);
				NotifyPropertyChanged(nameof(ListingBusinessPolicyType));
                // The shipping type picker depends on the type, so its visibility must be
                // re-raised here.
                NotifyPropertyChanged(nameof(ShowSgwShippingTypeOption));
            }
        }

        /// <summary>
        /// Types are ordered by display name rather than by enum value.
        /// </summary>
        public IEnumerable<ListingBusinessPolicyType> ListingBusinessPolicyTypes => EnumEx.GetValues<ListingBusinessPolicyType>().OrderBy(e => e.DisplayName());

		private Dictionary<string, string> _SGWOptions;
		public Dictionary<string, string> SGWOptions
		{
			get => _SGWOptions;
			set => SetProperty(ref _SGWOptions, value, nameof(SGWOptions));
		}

		public IReadOnlyList<KeyValueOption<SgwShippingType>> SgwShippingTypeOptions { get; }

		/// <summary>
		/// The picker shows only when SGW is enabled for the account and the type is Shipping.
		/// </summary>
		public bool ShowSgwShippingTypeOption => DisplaySGW && ListingBusinessPolicyType == ListingBusinessPolicyType.Shipping;

		private KeyValueOption<SgwShippingType> _SelectedSgwShippingType;
		[CustomValidation(typeof(BusinessPolicyViewModel), nameof(ValidateSelectedSgwShippingType))]
		public KeyValueOption<SgwShippingType> SelectedSgwShippingType { get => _SelectedSgwShippingType; set => SetPropertyAndValidate(ref _SelectedSgwShippingType, value, nameof(SelectedSgwShippingType)); }

		/// <summary>
		/// Fails only when the type is Shipping, SGW is displayed and no shipping type is chosen.
		/// For example, Shipping with SGW disabled returns Success, and the saved SgwShippingType
		/// is then null.
		/// </summary>
		public static ValidationResult ValidateSelectedSgwShippingType(object value, ValidationContext validationContext)
		{
			var instance = (BusinessPolicyViewModel)validationContext.ObjectInstance;

			if (instance.ListingBusinessPolicyType == ListingBusinessPolicyType.Shipping && instance.SelectedSgwShippingType == null && instance.ShowSgwShippingTypeOption)
				return new ValidationResult("Shipping type is required.");

			return ValidationResult.Success;
		}

		private Dictionary<string, string> _EBayOptions;
		public Dictionary<string, string> EBayOptions
		{
			get => _EBayOptions;
			set => SetProperty(ref _EBayOptions, value, nameof(EBayOptions));
		}

		private Dictionary<string, string> _ShopifyOptions;
		public Dictionary<string, string> ShopifyOptions
		{
			get => _ShopifyOptions;
			set => SetProperty(ref _ShopifyOptions, value, nameof(ShopifyOptions));
		}

		public string SelectedSGWOption
        {
			// Returns null when the working policy has no SGW link yet.
			get => ListingBusinessPolicy.MarketplacePolicies.FirstOrDefault(i => i.AuctionType == AuctionTypes.SGW)?.ExternalID;
			set
            {
				// The first selection adds an SGW link; later selections overwrite the ExternalID
				// of the first matching link. No change notification is raised here.
				var listingBusinessPolicyMarketplace = ListingBusinessPolicy.MarketplacePolicies.FirstOrDefault(i => i.AuctionType == AuctionTypes.SGW);

				if (listingBusinessPolicyMarketplace == null)
					ListingBusinessPolicy.MarketplacePolicies.Add(new ListingBusinessPolicyMarketplace(AuctionTypes.SGW, value));
				else
					listingBusinessPolicyMarketplace.ExternalID = value;
			}
        }

		public string SelectedEBayOption
		{
			get => ListingBusinessPolicy.MarketplacePolicies.FirstOrDefault(i => i.AuctionType == AuctionTypes.Ebay)?.ExternalID;
			set
			{
				var listingBusinessPolicyMarketplace = ListingBusinessPolicy.MarketplacePolicies.FirstOrDefault(i => i.AuctionType == AuctionTypes.Ebay);

				if (listingBusinessPolicyMarketplace == null)
					ListingBusinessPolicy.MarketplacePolicies.Add(new ListingBusinessPolicyMarketplace(AuctionTypes.Ebay, value));
				else
					listingBusinessPolicyMarketplace.ExternalID = value;
			}
		}

		public string SelectedShopifyOption
		{
			// The Shopify selection reads and writes the Shopify link in the same way as the SGW
			// and eBay selections.
			get => ListingBusinessPolicy.MarketplacePolicies.FirstOrDefault(i => i.AuctionType == AuctionTypes.Shopify)?.ExternalID;
			set
			{
				var listingBusinessPolicyMarketplace = ListingBusinessPolicy.MarketplacePolicies.FirstOrDefault(i => i.AuctionType == AuctionTypes.Shopify);

				if (listingBusinessPolicyMarketplace == null)
					ListingBusinessPolicy.MarketplacePolicies.Add(new ListingBusinessPolicyMarketplace(AuctionTypes.Shopify, value));
				else
					listingBusinessPolicyMarketplace.ExternalID = value;
			}
		}

		public bool DisplaySGW => auctionServiceClient.Neatoken.IsAuctionSgwEnabled;
		/// <summary>
		/// eBay options also show for accounts that have only SGW enabled.
		/// </summary>
		public bool DisplayEbay => auctionServiceClient.Neatoken.IsAuctionsEnabled || auctionServiceClient.Neatoken.IsAuctionSgwEnabled;
		public bool DisplayShopify => auctionServiceClient.Neatoken.IsAuctionShopifyEnabled;

		public override string DialogTitle => "Edit Business Policy";

		public AsyncCommand SaveCommand { get; }
        public RelayCommand CancelCommand { get; }
        public System.Windows.Input.ICommand AddActionCommand { get; }
        public System.Windows.Input.ICommand RemoveActionCommand { get; }

        public BusinessPolicyViewModel(IAuctionServiceClient auctionServiceClient, ListingBusinessPolicy businessPolicy, IAppstate appstate)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.originalBusinessPolicy = businessPolicy ?? throw new ArgumentNullException(nameof(businessPolicy));
			this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));

			Name = originalBusinessPolicy.Name;
            MinWeight = originalBusinessPolicy.MinWeight;
            MaxWeight = originalBusinessPolicy.MaxWeight;
            Enabled = originalBusinessPolicy.Enabled;
            SgwShippingTypeOptions = EnumEx.GetValues<SgwShippingType>().SelectToList(t => new KeyValueOption<SgwShippingType>(t.DisplayName(), t));

			// The copy carries only name, type and ID from the original; weights, the enabled flag
			// and shipping type are written onto it at save time.
			ListingBusinessPolicy = new ListingBusinessPolicy(businessPolicy.Name, businessPolicy.Type) { ListingBusinessPolicyID = businessPolicy.ListingBusinessPolicyID };
			// A new list of new links, so adding a link or setting ExternalID on one leaves the
			// original policy as it was.
			ListingBusinessPolicy.MarketplacePolicies = businessPolicy.MarketplacePolicies.Select(m => new ListingBusinessPolicyMarketplace(m.AuctionType, m.ExternalID)).ToList();

			SaveCommand = new AsyncCommand(SaveAsync);
            // Cancel closes with a null result, so the caller gets no policy and the working copy
            // is dropped.
            CancelCommand = new RelayCommand(_ => OnCloseDialogRequest(true, null));
        }

        protected override async Task OnLoadDataAsync()
        {
			// The lists are cleared first so stale options for the previous type are not shown
			// while the new ones load.
			SGWOptions = null;
			EBayOptions = null;
			ShopifyOptions = null;

			// Yields null when the original has no shipping type or none of the options matches
			// it. SingleOrDefault would throw if two options shared a value.
			SelectedSgwShippingType = SgwShippingTypeOptions.SingleOrDefault(o => o.Value == originalBusinessPolicy.SgwShippingType);

			// The three fetches run one after another, each using the working policy's current
			// type.
			SGWOptions = await auctionServiceClient.GetListingBusinessPolicyOptionsAsync(AuctionTypes.SGW, ListingBusinessPolicy.Type);
			EBayOptions = await auctionServiceClient.GetListingBusinessPolicyOptionsAsync(AuctionTypes.Ebay, ListingBusinessPolicy.Type);
			ShopifyOptions = await auctionServiceClient.GetListingBusinessPolicyOptionsAsync(AuctionTypes.Shopify, ListingBusinessPolicy.Type);

			// These run after the constructor has set the weights, so a policy with, say,
			// MinWeight 2 and no MaxWeight shows min checked at 2 and max unchecked and null.
			MinWeightEnabled = originalBusinessPolicy.MinWeight != null;
			MaxWeightEnabled = originalBusinessPolicy.MaxWeight != null;

		}

        private async Task SaveAsync()
        {
            // On failure the dialog stays open and the working policy is left as it was.
            ValidateProperties();

            if (!ValidationPassed)
                return;

			ListingBusinessPolicy.Name = Name;
			ListingBusinessPolicy.MinWeight = MinWeight;
			ListingBusinessPolicy.MaxWeight = MaxWeight;
			ListingBusinessPolicy.Enabled = Enabled;
			// A null selection saves no shipping type.
			ListingBusinessPolicy.SgwShippingType = SelectedSgwShippingType?.Value;

			// The service's returned policy replaces the working copy and becomes the dialog
			// result.
			ListingBusinessPolicy = await auctionServiceClient.UpdateListingBusinessPolicyAsync(ListingBusinessPolicy);

            OnCloseDialogRequest(false, ListingBusinessPolicy);
        }
    }
}
