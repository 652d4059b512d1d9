/*
 * Checks a product's title and selected category attribute values against marketplace blacklists,
 * and also refreshes shipping box choices and stamps the product version. ValidateBlacklists
 * fetches the blacklists, skips any whose marketplace is not used by an action of the selected
 * listing profile, and splits each blacklist body into trimmed words matched case-insensitively as
 * substrings. The first violation found shows a yes/no prompt, and the user's answer becomes the
 * result.
 */
using MoreLinq;
using Zalvira.Biz.Common;
using Zalvira.TP.SellHound;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Shipping;
using Zalvira.WCF.Warehouse;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public partial class ProductEditViewModel : DialogViewModel<bool>, IAuctionServiceClientProvider
    {
        /// <summary>
        /// Returns true when nothing matches or the user chooses to continue, and false when the
        /// user declines or an error occurs.
        /// </summary>
        async Task<bool> ValidateBlacklists()
        {
            try
            {
                // there are no profiles, thus no need to validate
                if (ListingEditViewModel.SelectedListingProfile == null)
                    return true;

                List<Blacklist> blacklists = await AuctionServiceClient.GetBlacklistsAsync(true);

                foreach (var blacklist in blacklists)
                {
                    // if none of the profile's actions are using this marketplace, no need to validate
                    if (!ListingEditViewModel.SelectedListingProfile.Actions.Any(a => a.Marketplaces.Contains(blacklist.Marketplace)))
                        continue;

                    // A body of "foo\n bar \n\n" yields ["foo", "bar"]; blank entries are dropped
                    // because Contains("") is true for any text and would flag everything.
                    string[] blacklistWords = blacklist.Body.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                                                            .Select(p => p?.Trim())
                                                            .Where(p => !string.IsNullOrEmpty(p))
                                                            .ToArray();

                    string matchTitle = null;

                    // The title match is computed here but reported only after the attributes are
                    // checked, so an attribute violation is shown in its place.
                    if (!string.IsNullOrEmpty(Title))
                        matchTitle = blacklistWords.FirstOrDefault(p => Title.ToLower().Contains(p.ToLower()));

                    foreach (AttributeViewModel attributeVm in CategoryAttributesViewModel.AttributeViewModels)
                    {
                        List<ProductAttribute> selectedAttributes = attributeVm.GetSelectedProductAttributes();

                        foreach (ProductAttribute attribute in selectedAttributes)
                        {
                            if (attribute.Value.IsNotNullOrEmpty())
                            {
                                string matchValue = blacklistWords.FirstOrDefault(p => attribute.Value.ToLower().Contains(p.ToLower()));

                                if (matchValue.IsNotNullOrEmpty())
                                {
                                    // Only the first violation is shown, and the answer ends
                                    // validation without checking the remaining blacklists.
                                    return await presentation.ShowAlertYesNoAsync("Blacklist Violation", $"The attribute {attributeVm.Name} contains the text \"{matchValue}\" which has been blacklisted for {blacklist.Marketplace} listings.\n\nDo you want to continue?", PresentationAlertIcon.Warning);
                                }
                            }
                        }
                    }

                    if (matchTitle != null)
                    {
                        return await presentation.ShowAlertYesNoAsync("Blacklist Violation", $"The title contains the text \"{matchTitle}\" which has been blacklisted for {blacklist.Marketplace} listings.\n\nDo you want to continue?", PresentationAlertIcon.Warning);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed service call, makes validation return false.
                await presentation.ShowAlertAsync("An error has occurred during the blacklist validation. If this issue persists please contact Belrifen support.\n\nError:\t" + ex.Message);
                return false;
            }
        }

        void RefreshShippingBoxOptions()
        {
            // The selection falls back to the first filtered box, or to the default when no box
            // fits the padded unit dimensions.
            ShippingBoxOptions = ShippingBox.FilterShippingBoxOptions(shippingBoxes, PackagePadding, UnitWidth, UnitHeight, UnitLength);
            SelectedShippingBox = ShippingBoxOptions.FirstOrDefault();
        }

        void UpdateGuidOnImageRefreshAction(Guid guid)
        {
            // The product's version becomes the supplied guid.
            Product.Version = guid;
        }
    }
}
