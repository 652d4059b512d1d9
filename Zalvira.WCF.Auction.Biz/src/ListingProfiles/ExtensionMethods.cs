/*
 * Extension methods that look up, copy, filter, order and convert listing profiles, their actions
 * and the effects those actions carry. A profile holds actions, and an action holds an action
 * type, a marketplace list and a list of effects. Each level has its own Copy, so copying a
 * profile rebuilds its actions and, through them, their effects. Filter and Apply narrow actions
 * or effects before ByExecutionOrder sorts effects for running. ConvertToSerializableModel and
 * ConvertToBizModel turn an effect list into wrapper models tagged by type name and back, and they
 * match on the same sixteen effect types that Copy handles.
 */
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using MivoTec.Common.Enumerators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    public static class ExtensionMethods
    {
        #region ListingProfiles

        /// <summary>
        /// Returns the first profile with at least one action that lists the given marketplace and
        /// has the given action type; a null list gives null, and so does a list where no profile
        /// matches. The inner FirstOrDefault call passes only a predicate, so it binds to the LINQ
        /// method and not back to this overload.
        /// </summary>
        public static ListingProfile FirstOrDefault(this List<ListingProfile> items, MivoTec.Common.Auction.AuctionTypes auction, ListingProfileActionType type)
        {
            if (items == null)
            {
                return null;
            }
            // Filter returns null when a profile's Actions is null, and Count() on null throws
            // ArgumentNullException, so each profile here needs a non-null Actions.
            return items.FirstOrDefault(i => i.Actions.Filter(auction, type).Count() > 0);
        }

        #endregion

        #region ListingProfile

        /// <summary>
        /// Builds a new profile with the same defaults, title template and enabled flag, then
        /// rebuilds each action through the action-level Copy. The default fields are assigned
        /// directly, so any of them that is a reference type is shared with the source; only the
        /// actions become new objects. A null source throws NullReferenceException on the first
        /// property read.
        /// </summary>
        public static ListingProfile Copy(this ListingProfile source)
        {
            var ret = new ListingProfile
            {
                CategoryDefaults = source.CategoryDefaults,
                HtmlTemplateDefaults = source.HtmlTemplateDefaults,
                DefaultPaymentPolicyID = source.DefaultPaymentPolicyID,
                DefaultReturnPolicyID = source.DefaultReturnPolicyID,
                DefaultShippingPolicyID = source.DefaultShippingPolicyID,
                DefaultStartPrice = source.DefaultStartPrice,
                DefaultSchedulingProfileID = source.DefaultSchedulingProfileID,
                DefaultPriceIncrement = source.DefaultPriceIncrement,
                DefaultSgwShippingCharge = source.DefaultSgwShippingCharge,
                DefaultSgwHandlingCharge = source.DefaultSgwHandlingCharge,
                DefaultSgwCombineShipping = source.DefaultSgwCombineShipping,
                DefaultSgwIncludeInsurance = source.DefaultSgwIncludeInsurance,
                DefaultBIN = source.DefaultBIN,
                TitleTemplate = source.TitleTemplate,
                DefaultPadding = source.DefaultPadding,
                DefaultDelay = source.DefaultDelay,
                Enabled = source.Enabled
            };
            // Actions are copied one at a time in source order, so the copy's actions line up with
            // the source's by index.
            foreach (var a in source.Actions)
            {
                ret.Actions.Add(a.Copy());
            }
            return ret;
        }

        #endregion

        #region ListingProfileActions

        public static IEnumerable<ListingProfileAction> Filter(this IEnumerable<ListingProfileAction> items, MivoTec.Common.Auction.AuctionTypes auction, ListingProfileActionType type)
        {
            if (items == null)
            {
                return null;
            }
            return items.Where(i => i.Marketplaces.Contains(auction) && i.ActionType == type);
        }

        public static bool ContainsAuction(this IEnumerable<ListingProfileAction> items)
        {
            if (items == null)
            {
                return false;
            }
            return items.FirstOrDefault(i => i.ActionType == ListingProfileActionType.Auction) != null;
        }

        #endregion

        #region ListingProfileAction

        /// <summary>
        /// Copies the action type, the three floors and the marketplaces, then each effect in
        /// order. ListingProfileActionID is not carried over. Marketplaces is assigned as the same
        /// List object, so adding or removing a marketplace on the copy also changes the source
        /// action.
        /// </summary>
        public static ListingProfileAction Copy(this ListingProfileAction source)
        {
            var ret = new ListingProfileAction(source.ActionType)
            {
                BuyItNowFloor = source.BuyItNowFloor,
                ReserveFloor = source.ReserveFloor,
                StartPriceFloor = source.StartPriceFloor,
                Marketplaces = source.Marketplaces
            };
            // Copy returns null for effect types it does not handle, such as SetStartTime, so the
            // new Effects list can hold null entries.
            foreach (var e in source.Effects)
            {
                ret.Effects.Add(e.Copy());
            }
            return ret;
        }

        #endregion

        #region ListingProfileActionEffects

        /// <summary>
        /// Sorts effects by ascending ExecutionOrder and materialises the result with ToList, so
        /// later changes to the source do not alter the returned order. OrderBy is stable: for
        /// orders 2, 1, 1 the two effects with order 1 come first in their original relative order,
        /// then the one with 2. A null sequence throws ArgumentNullException, and a null element
        /// throws when its ExecutionOrder is read.
        /// </summary>
        public static IEnumerable<ListingProfileActionEffect> ByExecutionOrder(this IEnumerable<ListingProfileActionEffect> items)
        {
            return items.OrderBy(i => i.ExecutionOrder).ToList();
        }

        /// <summary>
        /// For FixedPrice, drops every SetPriceEffect whose price type is StartPrice; for Auction
        /// or any other type, returns the input unchanged. The FixedPrice branch is a lazy Where,
        /// so nothing is filtered until the result is enumerated, as ByExecutionOrder does in
        /// ListingProfileAction.Execute.
        /// </summary>
        public static IEnumerable<ListingProfileActionEffect> Apply(this IEnumerable<ListingProfileActionEffect> items, ListingProfileActionType type)
        {
            switch (type)
            {
                case ListingProfileActionType.FixedPrice:
                    return items.Where(i => !i.IsSetStartPrice());
                case ListingProfileActionType.Auction:
                default:
                    return items;
            }
        }

        /// <summary>
        /// The as cast gives null for any other effect class and for a null effect. The
        /// null-conditional then yields a null PriceType, which never equals StartPrice, so those
        /// cases return false instead of throwing.
        /// </summary>
        public static bool IsSetStartPrice(this ListingProfileActionEffect effect)
        {
            return (effect as SetPriceEffect)?.PriceType == PriceType.StartPrice;
        }

        /// <summary>
        /// Creates a new effect of the same class with the same settings. It picks the case by Type
        /// and then checks the runtime class, so if Type names one case but the object is another
        /// class, the result is null. A null source throws NullReferenceException when Type is
        /// read, because an extension method can be called on a null reference.
        /// </summary>
        public static ListingProfileActionEffect Copy(this ListingProfileActionEffect source)
        {
            switch (source.Type)
            {
                case ListingProfileActionEffectType.AddPrice:
                    {
                        // Every case has this shape: the type pattern checks the class and binds a
                        // typed variable, and the constructor gets the fields that define the
                        // effect. ListingProfileActionEffectID is never passed on.
                        if (source is AddPriceEffect addPriceEffect)
                            return new AddPriceEffect(addPriceEffect.PriceType, addPriceEffect.PriceChangeMethod, addPriceEffect.Amount);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.EbayDisplayBoldTitle:
                    {
                        if (source is SetEbayDisplayBoldTitleEffect2 displayBoldTitleEffect2)
                            return new SetEbayDisplayBoldTitleEffect2(displayBoldTitleEffect2.DisplayBoldTitle);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.EbayDisplayLargePhoto:
                    {
                        if (source is SetEbayDisplayLargePhotoEffect displayLargePhotoEffect)
                            return new SetEbayDisplayLargePhotoEffect(displayLargePhotoEffect.DisplayLargePhoto);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetBuyItNow:
                    {
                        if (source is SetBuyItNowEffect buyNowEffect)
                            return new SetBuyItNowEffect(buyNowEffect.Amount);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetSgwShipping:
                    {
                        if (source is SetSGWShippingEffect shippingEffect)
                            return new SetSGWShippingEffect(shippingEffect.Amount);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetSgwHandling:
                    {
                        if (source is SetSGWHandlingEffect handlingEffect)
                            return new SetSGWHandlingEffect(handlingEffect.Amount);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetCeiling:
                    {
                        if (source is SetCeilingEffect ceilingEffect)
                            return new SetCeilingEffect(ceilingEffect.PriceType, ceilingEffect.Ceiling);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetDuration:
                    {
                        if (source is SetDurationEffect durationEffect)
                            return new SetDurationEffect(durationEffect.Duration);
                        else
                            return null;
                    }

                // SetFloor effects copy their price type and floor.
                case ListingProfileActionEffectType.SetFloor:
                    {
                        if (source is SetFloorEffect floorEffect)
                            return new SetFloorEffect(floorEffect.PriceType, floorEffect.Floor);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetPrice:
                    {
                        if (source is SetPriceEffect priceEffect)
                            return new SetPriceEffect(priceEffect.PriceType, priceEffect.Amount);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetSgwAuctionGallery:
                    {
                        if (source is SetSgwAuctionGalleryEffect sgwAuctionGalleryEffect)
                            return new SetSgwAuctionGalleryEffect(sgwAuctionGalleryEffect.IsAuctionGallery);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetSgwFeaturedAuction:
                    {
                        if (source is SetSgwFeaturedAuctionEffect setSgwFeaturedAuctionEffect)
                            return new SetSgwFeaturedAuctionEffect(setSgwFeaturedAuctionEffect.IsFeaturedAuction);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetShippingPolicy:
                    {
                        if (source is SetShippingPolicyEffect setShippingPolicyEffect)
                            return new SetShippingPolicyEffect(setShippingPolicyEffect.ShippingPolicyID);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetPaymentPolicy:
                    {
                        if (source is SetPaymentPolicyEffect setPaymentPolicyEffect)
                            return new SetPaymentPolicyEffect(setPaymentPolicyEffect.PaymentPolicyID);
                        else
                            return null;
                    }

                case ListingProfileActionEffectType.SetReturnPolicy:
                    {
                        if (source is SetReturnPolicyEffect setReturnPolicyEffect)
                            return new SetReturnPolicyEffect(setReturnPolicyEffect.ReturnPolicyID);
                        else
                            return null;
                    }

                // A new list of the same ranges, so adding a range to the copy leaves the source's
                // list as it was.
                case ListingProfileActionEffectType.SetRangeBasedPrice:
                    {
                        if (source is SetRangeBasedPriceEffect rangeBasedPriceEffect)
                            return new SetRangeBasedPriceEffect(rangeBasedPriceEffect.PriceType, rangeBasedPriceEffect.BasedOnProperty, rangeBasedPriceEffect.BoundedPrices.ToArray());
                        else
                            return null;
                    }

                // Types with no case here, such as SetStartTime, also copy as null.
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Reads the PropertyNameAttribute on the enum member through GetAttribute and returns its
        /// PropertyName. A member with no attribute, or with a null or empty name, throws a plain
        /// Exception naming the value, so the caller gets either a non-empty name or an exception.
        /// </summary>
        public static string PropertyName(this PriceType value)
        {
            var attribute = value.GetAttribute<PropertyNameAttribute>();
            if (string.IsNullOrEmpty(attribute?.PropertyName))
            {
                throw new Exception(string.Format("{0} does not have a PropertyName attribute specified", value));
            }
            return attribute.PropertyName;
        }

        /// <summary>
        /// Wraps each effect in a serializer model whose Type is the enum member name and whose
        /// matching typed property holds the same effect object; the other typed properties stay
        /// unset. An effect whose Type has no case, such as SetStartTime, is skipped without error,
        /// so the output can be shorter than the input. A null entry throws when effect.Type is
        /// read. An effect whose Type disagrees with its class throws InvalidCastException at the
        /// cast.
        /// </summary>
        public static List<ListingProfileActionEffectSerializerModel> ConvertToSerializableModel(this List<ListingProfileActionEffect> items)
        {
            var serializedEffects = new List<ListingProfileActionEffectSerializerModel>();
            foreach (var effect in items)
            {
                switch (effect.Type)
                {
                    case ListingProfileActionEffectType.AddPrice:
                        {
                            // Enum ToString gives the member name, which is the same text
                            // ConvertToBizModel matches with nameof. For example, AddPrice is
                            // written as "AddPrice" and read back into the AddPrice case.
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), AddPriceEffect = (AddPriceEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetRangeBasedPrice:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetRangeBasedPriceEffect = (SetRangeBasedPriceEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetCeiling:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetCeilingEffect = (SetCeilingEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetBuyItNow:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetBuyItNowEffect = (SetBuyItNowEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetDuration:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetDurationEffect = (SetDurationEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetFloor:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetFloorEffect = (SetFloorEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetPrice:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetPriceEffect = (SetPriceEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.EbayDisplayBoldTitle:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetEbayDisplayBoldTitleEffect2 = (SetEbayDisplayBoldTitleEffect2)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.EbayDisplayLargePhoto:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetEbayDisplayLargePhotoEffect = (SetEbayDisplayLargePhotoEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetSgwAuctionGallery:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetSGWAuctionGalleryEffect = (SetSgwAuctionGalleryEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetSgwFeaturedAuction:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetSGWFeaturedAuctionEffect = (SetSgwFeaturedAuctionEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetSgwShipping:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetSGWShippingEffect = (SetSGWShippingEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetSgwHandling:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetSGWHandlingEffect = (SetSGWHandlingEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetShippingPolicy:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetShippingPolicyEffect = (SetShippingPolicyEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetPaymentPolicy:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetPaymentPolicyEffect = (SetPaymentPolicyEffect)effect });
                            break;
                        }
                    case ListingProfileActionEffectType.SetReturnPolicy:
                        {
                            serializedEffects.Add(new ListingProfileActionEffectSerializerModel() { Type = effect.Type.ToString(), SetReturnPolicyEffect = (SetReturnPolicyEffect)effect });
                            break;
                        }
                }
            }
            return serializedEffects;
        }

        /// <summary>
        /// Reverses ConvertToSerializableModel: for each model it reads the Type string and adds
        /// the effect held in the matching typed property. A Type string that is null or matches no
        /// case is skipped. The added value is whatever that property holds, so a model with a
        /// known Type but an unset property adds a null entry. A null model throws when its Type is
        /// read.
        /// </summary>
        public static List<ListingProfileActionEffect> ConvertToBizModel(this List<ListingProfileActionEffectSerializerModel> items)
        {
            var bizEffects = new List<ListingProfileActionEffect>();
            foreach (var serializedEffect in items)
            {
                // The string match is exact and case-sensitive, so "addprice" matches no case and
                // the model is dropped.
                switch (serializedEffect.Type)
                {
                    case nameof(ListingProfileActionEffectType.AddPrice):
                        {
                            bizEffects.Add(serializedEffect.AddPriceEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetRangeBasedPrice):
                        {
                            bizEffects.Add(serializedEffect.SetRangeBasedPriceEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetCeiling):
                        {
                            bizEffects.Add(serializedEffect.SetCeilingEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetBuyItNow):
                        {
                            bizEffects.Add(serializedEffect.SetBuyItNowEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetDuration):
                        {
                            bizEffects.Add(serializedEffect.SetDurationEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetFloor):
                        {
                            bizEffects.Add(serializedEffect.SetFloorEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetPrice):
                        {
                            bizEffects.Add(serializedEffect.SetPriceEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.EbayDisplayBoldTitle):
                        {
                            bizEffects.Add(serializedEffect.SetEbayDisplayBoldTitleEffect2);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.EbayDisplayLargePhoto):
                        {
                            bizEffects.Add(serializedEffect.SetEbayDisplayLargePhotoEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetSgwAuctionGallery):
                        {
                            bizEffects.Add(serializedEffect.SetSGWAuctionGalleryEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetSgwFeaturedAuction):
                        {
                            bizEffects.Add(serializedEffect.SetSGWFeaturedAuctionEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetSgwShipping):
                        {
                            bizEffects.Add(serializedEffect.SetSGWShippingEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetSgwHandling):
                        {
                            bizEffects.Add(serializedEffect.SetSGWHandlingEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetShippingPolicy):
                        {
                            bizEffects.Add(serializedEffect.SetShippingPolicyEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetPaymentPolicy):
                        {
                            bizEffects.Add(serializedEffect.SetPaymentPolicyEffect);
                            break;
                        }
                    case nameof(ListingProfileActionEffectType.SetReturnPolicy):
                        {
                            bizEffects.Add(serializedEffect.SetReturnPolicyEffect);
                            break;
                        }
                }
            }
            return bizEffects;
        }

        #endregion
    }
}
