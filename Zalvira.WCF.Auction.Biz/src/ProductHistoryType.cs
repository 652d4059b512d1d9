/*
 * Product history kinds with message templates; values 1000 to 1002 put before and after values in
 * $1 and $2, while the 2000s record plain events.
 */
using Zalvira.Legacy.Biz;

namespace Zalvira.WCF.Auction.Biz
{
	public enum ProductHistoryType
	{
		[MessageTemplate("unknown")]
		Unknown = 0,
		[MessageTemplate("Product status changed from $1 to $2")]
		ChangedStatus = 1000,
		[MessageTemplate("Product quantity changed from $1 to $2")]
		ChangedQuantity = 1001,
		[MessageTemplate("Product title changed from $1 to $2")]
		ChangedTitle = 1002,
		[MessageTemplate("Product qty out of sync")]
		QuantityOutOfSync = 2000,
		[MessageTemplate("Product updated")]
        Updated = 2001,
        [MessageTemplate("Advanced to the next listing profile action")]
		AdvancedToListingProfileAction = 2100,
		/// <summary>
		/// The only template in the 2000s with a placeholder: $1 for the deleted listing.
		/// </summary>
		[MessageTemplate("Deleted listing $1")]
		DeletedListing = 2101,
		[MessageTemplate("Listing failed")]
		ListingFailed = 2102,
		[MessageTemplate("Posted to SellHound")]
		PostedToSellHound = 2103
	}
}
