/*
 * One action of a listing profile: the action type, the marketplaces it targets, three price
 * floors and the effects it runs. Execute requires at least one marketplace. It passes the listing
 * through the effects kept by Apply and sorted by ByExecutionOrder, and each effect returns the
 * listing that the next one receives. It then marks the listing as waiting to be listed.
 */
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    public class ListingProfileAction : Poco
    {
        public ListingProfileAction()
            : base(true)
        { }

        public ListingProfileAction(ListingProfileActionType actionType)
            : base(true)
        {
            this.ActionType = actionType;
        }

        /// <summary>
        /// Copies the given marketplaces into a new list, so later changes to the array do not
        /// reach the action. Called with no marketplaces, it gives an empty list, and Execute then
        /// throws.
        /// </summary>
        public ListingProfileAction(ListingProfileActionType actionType, params MivoTec.Common.Auction.AuctionTypes[] marketplaces)
            : this(actionType)
        {
            this.Marketplaces = new List<MivoTec.Common.Auction.AuctionTypes>(marketplaces);
        }

        #region Properties

        [DataMember]
        public int ListingProfileActionID { get; set; }

        [DataMember]
        public ListingProfileActionType ActionType { get; set; }

        private List<ListingProfileActionEffect> _Effects = null;

        /// <summary>
        /// Created empty on first read, so callers can Add without a null check. Setting it to null
        /// only lasts until the next read, which creates a new empty list.
        /// </summary>
        [DataMember]
        public List<ListingProfileActionEffect> Effects
        {
            get
            {
                if (this._Effects == null)
                {
                    this._Effects = new List<ListingProfileActionEffect>();
                }

                return this._Effects;
            }
            set
            {
                this.SetProperty(ref this._Effects, value, "Effects");
            }
        }

        /// <summary>
        /// Holds effects in the wrapper form that ConvertToSerializableModel produces and
        /// ConvertToBizModel reads.
        /// </summary>
        [DataMember]

        public List<ListingProfileActionEffectSerializerModel> SerilalizedEffectsModels { get; set; }

        private List<MivoTec.Common.Auction.AuctionTypes> _Marketplaces = null;

        /// <summary>
        /// Also created empty on first read, so Execute's Count check sees zero rather than a null
        /// reference.
        /// </summary>
        [DataMember]
        public List<MivoTec.Common.Auction.AuctionTypes> Marketplaces
        {
            get
            {
                if (this._Marketplaces == null)
                {
                    var auctionTypes = new List<MivoTec.Common.Auction.AuctionTypes>();
                    auctionTypes.Sort();
                    this._Marketplaces = auctionTypes;
                }
                return this._Marketplaces;
            }
            set
            {
                this.SetProperty(ref this._Marketplaces, value, "Marketplaces");
            }
        }

        private decimal _StartPriceFloor = 0;

        [DataMember]
        public decimal StartPriceFloor
        {
            get
            {
                return _StartPriceFloor;
            }
            set
            {
                SetProperty(ref _StartPriceFloor, value, "StartPriceFloor");
            }
        }

        private decimal _BuyItNowFloor = 0;

        [DataMember]
        public decimal BuyItNowFloor
        {
            get
            {
                return _BuyItNowFloor;
            }
            set
            {
                SetProperty(ref _BuyItNowFloor, value, "BuyItNowFloor");
            }
        }

        private decimal _ReserveFloor = 0;

        [DataMember]
        public decimal ReserveFloor
        {
            get
            {
                return _ReserveFloor;
            }
            set
            {
                SetProperty(ref _ReserveFloor, value, "ReserveFloor");
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// When doNotApplyEffects is true, only SetStartTime and AddPrice effects run; otherwise
        /// every effect that Apply keeps runs. Example: a FixedPrice action holding a start-price
        /// SetPrice effect and an AddPrice effect runs only the AddPrice, in either mode, because
        /// Apply has already removed the SetPrice.
        /// </summary>
        public Biz.Listing Execute(Biz.Listing listing, bool doNotApplyEffects)
        {
            if (this.Marketplaces.Count == 0)
                throw new ArgumentException(string.Format("No marketplaces were selected. pid:{0}", listing.Product.Value.ProductID));
            foreach (var effect in this.Effects.Apply(this.ActionType).ByExecutionOrder())
            {
                if (doNotApplyEffects)
                {
                    switch (effect.Type)
                    {
                        case ListingProfileActionEffectType.SetStartTime:
                        case ListingProfileActionEffectType.AddPrice:
                            {
                                listing = effect.Execute(listing);
                                break;
                            }
                    }
                }
                else
                {
                    listing = effect.Execute(listing);
                }
            }

            // The status is set regardless of which effects ran, including when none did.
            listing.ListingStatus = Biz.ListingStatus.WaitingToBeListed;

            return listing;
        }

        #endregion
    }
}
