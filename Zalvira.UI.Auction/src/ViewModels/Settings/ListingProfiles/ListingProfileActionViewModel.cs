/*
 * Wraps one listing profile action for editing. The constructor copies the action's marketplaces
 * into an editable collection and turns each effect into a typed effect view model, registering
 * those as children. ExportResult then writes both collections back onto the same action object
 * and returns it. Policy effects get a one-entry option list built from the policy they carry.
 * Effects with no matching case are kept unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using MivoTec.Common.Auction;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles
{
	/// <summary>
	/// Edits one listing profile action: its marketplaces and one view model per effect. ExportResult
	/// writes them back onto the action.
	/// </summary>
	public class ListingProfileActionViewModel : ViewModel
	{
		/// <summary>
		/// The instance received in the constructor. ExportResult mutates and returns this same
		/// object, so the caller's action changes too.
		/// </summary>
		private readonly ListingProfileAction action;

		public ListingProfileActionViewModel(ListingProfileAction action, IAuctionServiceClient auctionServiceClient, IPresentation presentation)
		{
			this.action = action ?? throw new ArgumentNullException(nameof(action));

			// Both collections are new copies, so adding or removing marketplaces or effect view
			// models leaves the action's lists alone until ExportResult.
			SelectedMarketplaces = new ObservableCollection<AuctionTypes>(action.Marketplaces);
			EffectViewModels = new ObservableCollection<ListingProfileActionEffectViewModel>(action.Effects.Select(CreateEffectViewModel));
			RegisterChildViewModels(EffectViewModels);
		}

		public int ListingProfileActionID => action.ListingProfileActionID;

		public ListingProfileActionType ActionType => action.ActionType;

		public ObservableCollection<AuctionTypes> SelectedMarketplaces { get; }

		public ObservableCollection<ListingProfileActionEffectViewModel> EffectViewModels { get; }

		private bool _HighlightedAction;
		public bool HighlightedAction
		{
			get => _HighlightedAction;
			set => SetProperty(ref _HighlightedAction, value);
		}

		public ListingProfileAction ExportResult()
		{
			// Replaces the action's lists wholesale with fresh lists built from the editable
			// collections.
			action.Marketplaces = SelectedMarketplaces.ToList();
			// Effects are exported in the order of EffectViewModels, one per view model, so
			// removing or reordering entries there changes the action's effect list.
			action.Effects = EffectViewModels.Select(e => e.ExportEffect()).ToList();
			return action;
		}

		/// <summary>
		/// Policy effects offer only the policy they hold, since the action carries no policy list.
		/// </summary>
		private ListingProfileActionEffectViewModel CreateEffectViewModel(ListingProfileActionEffect effect)
		{
			// Type patterns are tested top to bottom and the first match wins, so a derived effect
			// type must sit above its base type to get its own view model.
			switch (effect)
			{
				case AddPriceEffect e: return new AddPriceEffectViewModel(e);
				case SetBuyItNowEffect e: return new SetBuyItNowEffectViewModel(e);
				case SetCeilingEffect e: return new SetCeilingEffectViewModel(e);
				// Unlike the other cases, the duration view model receives this action view model
				// and the bare duration rather than the effect.
				case SetDurationEffect e: return new SetDurationEffectViewModel(this, e.Duration);
				case SetEbayDisplayBoldTitleEffect2 e: return new SetEbayDisplayBoldTitleEffectViewModel(e);
				case SetEbayDisplayLargePhotoEffect e: return new SetEbayDisplayLargePhotoEffectViewModel(e);
				case SetFloorEffect e: return new SetFloorEffectViewModel(e);
				case SetPriceEffect e: return new SetPriceEffectViewModel(e);
				case SetRangeBasedPriceEffect e: return new SetRangeBasedPriceEffectViewModel(e);
				case SetSgwAuctionGalleryEffect e: return new SetSgwAuctionGalleryEffectViewModel(e);
				case SetSgwFeaturedAuctionEffect e: return new SetSgwFeaturedAuctionEffectViewModel(e);
				case SetSGWHandlingEffect e: return new SetSgwHandlingEffectViewModel(e);
				case SetSGWShippingEffect e: return new SetSgwShippingEffectViewModel(e);
				case SetPaymentPolicyEffect e:
					// When PaymentPolicy is null, the list holds a placeholder built from
					// PaymentPolicyID, so the selected ID still has an entry to show.
					return new SetPaymentPolicyEffectViewModel(PolicyOptions(e.PaymentPolicy, e.PaymentPolicyID, ListingBusinessPolicyType.Payment), e.PaymentPolicyID);
				case SetReturnPolicyEffect e:
					return new SetReturnPolicyEffectViewModel(PolicyOptions(e.ReturnPolicy, e.ReturnPolicyID, ListingBusinessPolicyType.Return), e.ReturnPolicyID);
				case SetShippingPolicyEffect e:
					return new SetShippingPolicyEffectViewModel(PolicyOptions(e.ShippingPolicy, e.ShippingPolicyID, ListingBusinessPolicyType.Shipping), e.ShippingPolicyID);
				// Any effect type not matched above is wrapped as is, so ExportResult hands back
				// the very same effect object.
				default: return new StoredEffectViewModel(effect);
			}
		}

		/// <summary>
		/// Returns a one-entry list: the given policy, or, when it is null, a placeholder of the
		/// given type named "#" plus the ID. For example, ID 42 gives "#42", with
		/// ListingBusinessPolicyID set to 42.
		/// </summary>
		private static List<ListingBusinessPolicy> PolicyOptions(ListingBusinessPolicy policy, int policyID, ListingBusinessPolicyType type)
			=> new List<ListingBusinessPolicy> { policy ?? new ListingBusinessPolicy($"#{policyID}", type) { ListingBusinessPolicyID = policyID } };

		/// <summary>
		/// An effect without an editor of its own (start time) is kept and exported unchanged.
		/// </summary>
		private sealed class StoredEffectViewModel : ListingProfileActionEffectViewModel
		{
			private readonly ListingProfileActionEffect effect;

			public StoredEffectViewModel(ListingProfileActionEffect effect) => this.effect = effect;

			/// <summary>
			/// Shows the effect's Type value as its text, since this wrapper has no editor of its
			/// own.
			/// </summary>
			public override string DisplayText => effect.Type.ToString();

			public override ListingProfileActionEffect ExportEffect() => effect;
		}
	}
}
