/*
 * Static extension helpers for the auction entities. Most helpers are lookups over entity
 * collections that return null, or a default, when the collection is null or has no match. Two
 * switch methods map order item statuses to filter modes and back. Several methods prepare product
 * navigation properties by handing each product to Product.PrepareProductNavObjProperties, and
 * they walk nested containers recursively. A group of methods reads a queued-message history in
 * list order to judge orders, payments and extensions. Other helpers fit shipping boxes to a
 * padded product, set snippet parents and pick business policies by type, marketplace or weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common.Auction;
using Zalvira.WCF.Shipping.Biz;
using MivoTec.Common.Enumerators;
using Zalvira.WCF.Warehouse.Biz;
using Zalvira.WCF.Metadata.Categories;

namespace Zalvira.WCF.Auction.Biz
{
	public static class ExtensionMethods
	{

		/// <summary>
		/// Replaces the order's product with its prepared form and returns the same payload, so the
		/// call can be chained. A null AuthOrder or Product throws NullReferenceException.
		/// </summary>
		public static AuthenticateOrderPayload PrepForApi(this AuthenticateOrderPayload payload, bool isSerializing)
		{
			payload.AuthOrder.Product.Value = Product.PrepareProductNavObjProperties(payload.AuthOrder.Product.Value, isSerializing);
			return payload;
		}



		/// <summary>
		/// Adds the building only when no listed building has the same BuildingID. It returns the
		/// argument, not the instance already stored, even when nothing was added. A null item adds
		/// nothing and returns null.
		/// </summary>
		public static Building AddItem(this IList<Building> items, Building item)
		{
			if (item != null)
			{
				var found = items.FirstOrDefault((i) => i.BuildingID == item.BuildingID);
				if (found == null) items.Add(item);
			}
			return item;
		}

		/// <summary>
		/// Walks the container tree depth first. Each item's Product is replaced with its prepared
		/// form, and each child container is processed with the same isSerializing flag. Returns
		/// the same container, or null for null input.
		/// </summary>
		public static Container PrepareContainerNavObjProperties(this Container container, bool isSerializing = false)
		{
			if (container != null)
			{
				if (container.Items?.Count > 0)
				{
					foreach (var i in container.Items)
					{
						i.Product = Product.PrepareProductNavObjProperties(i.Product, isSerializing);
					}
				}

				if (container.ChildContainers?.Count > 0)
				{
					foreach (var i in container.ChildContainers)
					{
						// The recursive result is ignored because each child is changed in place.
						PrepareContainerNavObjProperties(i, isSerializing);
					}
				}
				return container;
			}
			return null;
		}

		public static ContainerType Find(this IEnumerable<ContainerType> items, int containerTypeID)
        {
			if (items == null) return null;
			return items.FirstOrDefault((i) => i.ContainerTypeID == containerTypeID);
        }


		public static DataTimestamp Find(this IEnumerable<DataTimestamp> items, DataType type)
		{
			// SingleOrDefault throws InvalidOperationException when two timestamps share a
			// DataType. A null sequence throws ArgumentNullException.
			return items.SingleOrDefault((i) => i.DataType == type);
		}


		/// <summary>
		/// Copies only quantity and reason into the slim payload. No other field of the source
		/// carries over.
		/// </summary>
		public static GWFCancelOrderItemPayload_Slim ToCancelOrderItemPayload_Slim(this GWFCancelOrderItemPayload payload)
		{
			return new GWFCancelOrderItemPayload_Slim()
			{
				quantity = payload.quantity,
				reason = payload.reason
			};
		}


		public static HtmlTemplate Find(this List<HtmlTemplate> items, int htmlTemplateID)
		{
			// FirstOrDefault already gives null on an empty list, so this guard matters only for a
			// null list.
			if (items == null || items.Count() == 0) return null;
			return items.FirstOrDefault((i) => i.HtmlTemplateID == htmlTemplateID);
		}

		public static HtmlTemplate Find(this List<HtmlTemplate> items, string templateName)
		{
			if (items == null || items.Count() == 0) return null;
			// Names are compared with string ==, which is ordinal and case-sensitive.
			return items.FirstOrDefault((i) => i.TemplateName == templateName);
		}


		public static Item Find(this List<Item> items, int itemID)
		{
			if (items == null || items.Count == 0) return null;
			return items.FirstOrDefault((i) => i.ItemID == itemID);
		}

		public static ProductHtmlTemplate Find(this List<ProductHtmlTemplate> items, AuctionTypes type)
		{
			if (items == null || items.Count == 0) return null;
			return items.FirstOrDefault((x) => x.Marketplace == type);
		}

		/// <summary>
		/// Flattens HTML into simple paragraphs and lists. A marker comment is appended and every
		/// tag is lowercased first, so the case-sensitive patterns that follow match. Example:
		/// "&lt;TR&gt;&lt;TD&gt;Color&lt;/TD&gt;&lt;TD&gt;Red&lt;/TD&gt;&lt;/TR&gt;" becomes
		/// "&lt;tr&gt;&lt;td&gt;Color&lt;/td&gt;&lt;td&gt;Red&lt;/td&gt;&lt;/tr&gt;", then
		/// "&lt;tr&gt;&lt;td&gt;Color:&amp;nbsp;Red&lt;/td&gt;&lt;/tr&gt;", and finally
		/// "&lt;li&gt;Color:&amp;nbsp;Red&lt;/li&gt;" plus a line break. Empty or null input is
		/// returned unchanged.
		/// </summary>
		public static string HtmlSimplfy(this string html)
		{
			if (string.IsNullOrEmpty(html)) return html;
			html += "\r\n<!--HtmlSimplfied-->";
			// Only text inside angle brackets is lowercased, attributes included. The appended
			// marker also matches this pattern, so it ends up lowercase too.
			html = Regex.Replace(html, "<[^<>]+>", m => m.Value.ToLower(), RegexOptions.Multiline | RegexOptions.Singleline);
			html = Regex.Replace(html, "<head(.*?)>", "");
			html = Regex.Replace(html, "</head>", "");
			html = Regex.Replace(html, "<meta(.*?)>", "");
			html = Regex.Replace(html, "<tbody(.*?)>", "");
			html = Regex.Replace(html, "</tbody.*?>", "");
			html = Regex.Replace(html, "<body(.*?)>", "");
			html = Regex.Replace(html, "</body.*?>", "");			
			html = Regex.Replace(html, "<div.*?>", "<p>");
			html = Regex.Replace(html, "</div.*?>", "</p>");
			html = Regex.Replace(html, "<table.*?>", "\r\n<ul>\r\n");
			html = Regex.Replace(html, "</table.*?>", "");
			html = Regex.Replace(html, "<font.*?>", "");
			html = Regex.Replace(html, "</font.*?>", "");			
			html = Regex.Replace(html, "<img.*?>", "");

			// Must run before the td tags are removed. Afterwards no "</td><td>" pair is left to
			// turn into the "name: value" separator.
			html = Regex.Replace(html, "</td><td>", ":&nbsp;");
			html = Regex.Replace(html, "<td.*?>", "");
			html = Regex.Replace(html, "</td.*?>", "");

			html = Regex.Replace(html, "<tr.*?>", "<li>");
			html = Regex.Replace(html, "</tr.*?>", "</li>\r\n");
			return html;
		}
		/// <summary>
		/// The three modes have a fixed precedence. An explicit product replaces item.Product.
		/// Otherwise clearProduct sets it to null. Otherwise an existing product is prepared in
		/// place, with true passed as the third argument. Null item returns null.
		/// </summary>
		public static Item PrepareItemNavObjProperties(this Item item, bool isSerializing = false, bool clearProduct = false, Product product = null)
		{
			if (item != null)
			{
				if (product != null)
				{
					item.Product = product;
					return item;
				}
				else if (clearProduct)
				{
					item.Product = null;
					return item;
				}
				else
				{
					if (item.Product != null)
					{
						item.Product = Product.PrepareProductNavObjProperties(item.Product, isSerializing, true);
					}
					return item;
				}
			}
			return null;
		}



		public static Listing Find(this IEnumerable<Listing> listings, int listingID)
        {
			// There is no null guard, so a null sequence throws ArgumentNullException.
			return listings.FirstOrDefault((l) => l.ListingID == listingID);
        }

		/// <summary>
		/// When the last listing has no ListingGroupID, only that last listing is returned. An
		/// empty input gives Skip(Max(0, -1)) = Skip(0), which is an empty result. Otherwise every
		/// listing in that group is returned, wherever it sits. Example: group ids [5, 5, null, 7,
		/// 7] yield both listings with group 7. The source is enumerated more than once.
		/// </summary>
		public static IEnumerable<Listing> LastListingGroup(this IEnumerable<Listing> listings)
		{
			var lastListing = listings.LastOrDefault();
			if(lastListing?.ListingGroupID == null)
            {
				return listings.Skip(Math.Max(0, listings.Count() - 1));
            }
			else
            {
				return listings.Where((l) => l.ListingGroupID == lastListing.ListingGroupID);
            }
		}



		public static IEnumerable<ListingBusinessPolicy> Find(this IEnumerable<ListingBusinessPolicy> items, ListingBusinessPolicyType policyType)
        {
			if (items == null) return null;
			// Returns a lazy filter, so it is evaluated each time it is enumerated.
			return items.Where((i) => i.Type == policyType);
		}

		/// <summary>
		/// Policies with neither bound are skipped. A null bound is open-ended, and both bounds are
		/// inclusive. The explicit null checks are needed because a comparison with a null decimal
		/// is false. Example: at weight 2.5, with {0..2}, {2..5} and {5..null} in that order, the
		/// first policy fails (2.5 &gt; 2) and {2..5} is returned.
		/// </summary>
		public static ListingBusinessPolicy FindByWeight(this IEnumerable<ListingBusinessPolicy> items, decimal weight)
        {
			if (items == null) return null;
            return items.Where((i) => i.MinWeight != null || i.MaxWeight != null).FirstOrDefault((i) => ((i.MinWeight <= weight || i.MinWeight == null) && (i.MaxWeight >= weight || i.MaxWeight == null)));
		}



		public static List<ListingBusinessPolicyMarketplace> Find(this List<ListingBusinessPolicyMarketplace> items, AuctionTypes auctionType)
		{
			if (items == null) return null;
			// Always returns a new list, which is empty when nothing matches.
			return items.Where((i) => i.AuctionType == auctionType).ToList();
		}
		public static ListingBusinessPolicyMarketplace Find(this List<ListingBusinessPolicyMarketplace> items, AuctionTypes auctionType, string value)
		{
			if (items == null) return null;
			return items.FirstOrDefault((i) => i.AuctionType == auctionType && i.ExternalID == value);
		}
		/// <summary>
		/// Keeps each policy of the given type that has at least one marketplace entry for
		/// auctionType, in source order. A null list returns null, and no matches return an empty
		/// list.
		/// </summary>
		public static List<ListingBusinessPolicy> Find(this List<ListingBusinessPolicy> items, ListingBusinessPolicyType policyType, AuctionTypes auctionType)
		{
			if (items == null) return null;

			List<ListingBusinessPolicy> ret = new List<ListingBusinessPolicy>();
			foreach(var policy in items.Where((i) => i.Type == policyType))
            {
				if(policy.MarketplacePolicies.Find(auctionType).Count > 0)
                {
					ret.Add(policy);
                }
            }
			return ret;
		}
		/// <summary>
		/// Returns the first policy of the given type whose marketplace entries include one with
		/// both the auction type and the ExternalID. Otherwise it returns null.
		/// </summary>
		public static ListingBusinessPolicy Find(this List<ListingBusinessPolicy> items, ListingBusinessPolicyType policyType, AuctionTypes auctionType, string value)
        {
			if (items == null) return null;
			foreach (var policy in items.Where((i) => i.Type == policyType))
			{
				var temp = policy.MarketplacePolicies.Find(auctionType, value);
				if (temp != null)
				{
					return policy;
				}
			}
			return null;
		}



		public static Order Find(this IEnumerable<Order> items, string externalOrderID)
		{
			if (items == null) return null;
			return items.FirstOrDefault((i) => i.ExternalOrderID == externalOrderID);
		}

		public static OrderItem FindByExternalID(this IEnumerable<OrderItem> items, string externalID)
		{
			if (items == null) return null;
			// SingleOrDefault throws InvalidOperationException if two order items share the
			// external id.
			return items.SingleOrDefault((i) => i.ExternalOrderItemID == externalID);
		}



		/// <summary>
		/// WaitingToBeShipped and Shipped both map to Shipped, and WaitingToBeRefunded and Refunded
		/// both map to Refunded. ToOrderItemStatuses expands these two modes back into both
		/// statuses. Any status not listed throws.
		/// </summary>
		public static OrderItemFilterMode ToOrderItemFilterMode(this OrderItemStatus status)
		{
			switch (status)
			{
				case OrderItemStatus.Unpaid: return OrderItemFilterMode.AwaitingPayment;
				case OrderItemStatus.ExpiredPayment: return OrderItemFilterMode.ExpiredPayment;
				case OrderItemStatus.Paid: return OrderItemFilterMode.Paid;
				case OrderItemStatus.GWF_Paid: return OrderItemFilterMode.GWF_Paid;
				case OrderItemStatus.BeingPicked: return OrderItemFilterMode.BeingPicked;
				case OrderItemStatus.AwaitingPickup: return OrderItemFilterMode.AwaitingPickup;
				case OrderItemStatus.AwaitingResolution: return OrderItemFilterMode.AwaitingResolution;
				case OrderItemStatus.Packed: return OrderItemFilterMode.Packed;
				case OrderItemStatus.WaitingToBeShipped:
				case OrderItemStatus.Shipped: return OrderItemFilterMode.Shipped;
				case OrderItemStatus.WaitingToBeRefunded:
				case OrderItemStatus.Refunded: return OrderItemFilterMode.Refunded;
				case OrderItemStatus.Canceled: return OrderItemFilterMode.Canceled;
				case OrderItemStatus.Errored: return OrderItemFilterMode.Errored;
				default: throw new Exception(string.Format("Unhandled case for {0}.{1}.", nameof(OrderItemStatus), status));
			}
		}

		/// <summary>
		/// Convert filter mode to a list of <see cref="OrderItemStatus"/>.
		/// </summary>
		public static List<OrderItemStatus> ToOrderItemStatuses(this OrderItemFilterMode filterMode)
		{
			var ret = new List<OrderItemStatus>();
			switch (filterMode)
			{
				case OrderItemFilterMode.AwaitingPayment:
					ret.Add(OrderItemStatus.Unpaid);
					break;
				case OrderItemFilterMode.ExpiredPayment:
					ret.Add(OrderItemStatus.ExpiredPayment);
					break;
				case OrderItemFilterMode.Paid:
					ret.Add(OrderItemStatus.Paid);
					break;
				case OrderItemFilterMode.GWF_Paid:
					ret.Add(OrderItemStatus.GWF_Paid);
					break;
				case OrderItemFilterMode.BeingPicked:
					ret.Add(OrderItemStatus.BeingPicked);
					break;
				case OrderItemFilterMode.AwaitingPickup:
					ret.Add(OrderItemStatus.AwaitingPickup);
					break;
				case OrderItemFilterMode.AwaitingResolution:
					ret.Add(OrderItemStatus.AwaitingResolution);
					break;
				case OrderItemFilterMode.Packed:
					ret.Add(OrderItemStatus.Packed);
					break;
				case OrderItemFilterMode.Shipped:
					ret.Add(OrderItemStatus.WaitingToBeShipped);
					ret.Add(OrderItemStatus.Shipped);
					break;
				case OrderItemFilterMode.Refunded:
					ret.Add(OrderItemStatus.WaitingToBeRefunded);
					ret.Add(OrderItemStatus.Refunded);
					break;
				case OrderItemFilterMode.Canceled:
					ret.Add(OrderItemStatus.Canceled);
					break;
				case OrderItemFilterMode.Errored:
					ret.Add(OrderItemStatus.Errored);
					break;
				// All adds nothing, so the result is an empty list rather than every status.
				case OrderItemFilterMode.All:
					break;
				default:
					throw new InvalidOperationException($"Filter mode '{filterMode}' is not a valid status");
			}
			return ret;
		}





		public static ProductAttribute Find(this IEnumerable<ProductAttribute> items, Zalvira.WCF.Metadata.Biz.Attribute item)
        {
			if (items == null) return null;
			// A null attribute argument throws inside the lambda as soon as the sequence has an
			// element.
			return items.FirstOrDefault((i) => i.AttributeID == item.AttributeID);
        }



		public static ProductCategory Find(this ICollection<ProductCategory> items, AuctionTypes marketplace)
		{
			// Converts the marketplace to its category type, then uses the CategoryType overload,
			// which also handles a null collection.
			return items.Find(Metadata.Biz.CategoryTypeExtensions.ToCategoryType(marketplace));
		}
		public static ProductCategory Find(this ICollection<ProductCategory> items, Metadata.Biz.CategoryType categoryType)
		{
			if (items == null) return null;
			return items.FirstOrDefault((i) => i.CategoryType == categoryType);
		}

		public static ProductCategory Find(this ICollection<ProductCategory> items, int categoryID)
		{
			if (items == null) return null;
			// Matches on the internal ZalviraCategoryID, not on ExternalID.
			return items.FirstOrDefault((i) => i.ZalviraCategoryID == categoryID);
		}

		public static Zalvira.WCF.Metadata.Biz.Category Find(this Zalvira.WCF.Metadata.Biz.Category category, ProductCategory productCategory)
		{
			// A zero ZalviraCategoryID means no internal id is set. The search then falls back to
			// the marketplace ExternalID, which must parse as a long, and the second argument to
			// Children.Find is true instead of false.
			if (productCategory.ZalviraCategoryID == 0)
			{
				if(long.TryParse(productCategory.ExternalID, out var theId ))
                {
					return category.Children.Find(theId, true);
				}
				else
                {
					throw new ArgumentException("ZalviraCategoryID is not set and the ExternalID is not an intenger.", nameof(productCategory));
				}
			}
			return category.Children.Find(productCategory.ZalviraCategoryID, false);
		}



		// A buyer's order on the listing: a winning bid, a buy-now or an accepted offer. It is voided by
		// a later withdrawal (all bids retracted, canceled, refunded, recycled).
		private static readonly QueuedMessageType[] orderMessageTypes = { QueuedMessageType.HighBid, QueuedMessageType.BuyNow, QueuedMessageType.Accept };
		private static readonly QueuedMessageType[] withdrawalMessageTypes = { QueuedMessageType.AllBidsRetracted, QueuedMessageType.Canceled, QueuedMessageType.AutoCancel, QueuedMessageType.Refunded, QueuedMessageType.ItemRecycled };

		/// <summary>
		/// Finds the latest message that is either an order or a withdrawal and ignores every other
		/// type. Example: [HighBid, AllBidsRetracted, HighBid] gives true, and [BuyNow, Payment,
		/// Canceled] gives false.
		/// </summary>
		public static bool HasPendingOrder(this IList<QueuedMessage> items)
		{
			var last = items.LastOrDefault(m => orderMessageTypes.Contains(m.MessageType) || withdrawalMessageTypes.Contains(m.MessageType));
			return last != null && orderMessageTypes.Contains(last.MessageType);
		}

		/// <summary>
		/// True when the pending order has a payment message after it.
		/// </summary>
		public static bool HasPendingOrderBeenPaid(this IList<QueuedMessage> items)
		{
			if (!items.HasPendingOrder()) return false;
			// Once HasPendingOrder is true, the latest relevant message is an order, so this Last
			// finds that same pending order. IndexOf then locates its position.
			int orderIndex = items.IndexOf(items.Last(m => orderMessageTypes.Contains(m.MessageType)));
			// Any Payment after the pending order counts, even one that follows other unrelated
			// messages.
			return items.Skip(orderIndex + 1).Any(m => m.MessageType == QueuedMessageType.Payment);
		}

		public static bool HasEndedEarly(this IList<QueuedMessage> items)
		{
			// Looks at the whole history, so an early end counts no matter where it appears in the
			// list.
			return items.Any(m => m.MessageType == QueuedMessageType.ItemEndedEarly);
		}

		/// <summary>
		/// The days all payment extensions granted add up to.
		/// </summary>
		public static int PaymentExtension(this IList<QueuedMessage> items)
		{
			// Returns 0 when there are no extensions. Enumerable.Sum over int is checked, so an
			// overflowing total throws OverflowException.
			return items.Where(m => m.MessageType == QueuedMessageType.PaymentExtended).Sum(m => m.ExtensionDays);
		}



		public static IEnumerable<ShippingBox> OrderByVolume(this IEnumerable<ShippingBox> items)
		{
			if (items == null) return null;
			// Sorts ascending by volume. OrderBy is stable, so boxes with equal volume keep their
			// input order.
			return items.OrderBy(i => i.Volume);
		}

		/// <summary>
		/// Padding is added on both sides of each dimension. Sorting both side lists lets the
		/// product fit in any axis-aligned orientation, because smallest is compared with smallest,
		/// and so on. Example: padding 0.5 turns a 10×4×6 product into sorted sides 5, 7, 11. A
		/// 12×6×8 box sorts to 6, 8, 12, so it passes because 5≤6, 7≤8 and 11≤12.
		/// </summary>
		public static IEnumerable<ShippingBox> Filter(this IEnumerable<ShippingBox> items, decimal packagePadding, decimal width, decimal height, decimal length)
		{
			if (items == null) return null;

			return items.Where(sb =>
			{
				decimal padding = packagePadding * 2.0m;
				List<decimal> productSides = new List<decimal>() { width + padding, height + padding, length + padding };
				productSides.Sort();

				List<int> boxSides = new List<int>() { sb.Width, sb.Height, sb.Depth };
				boxSides.Sort();

				return productSides
						.Select((item, index) => item <= boxSides[index])
						.Aggregate((a, b) => a && b);
			});
		}
		public static IEnumerable<ShippingBox> Predefined(this IEnumerable<ShippingBox> items)
		{
			if (items == null) return null;
			// Keeps only boxes with a positive Volume. Boxes with zero or negative volume are
			// dropped.
			return items.Where(i => i.Volume > 0);
		}



		public static void SetParent(this IEnumerable<SnippetFolder> items, Zalvira.WCF.Auction.Biz.SnippetFolder parent)
		{
			// Null items or a null parent returns without changes, so existing parents are not
			// cleared.
			if (items == null || parent == null) return;
			foreach (var item in items)
			{
				item.Parent = parent;
			}
		}

		public static bool ContainsSnippets(this IEnumerable<SnippetFolder> items)
		{
			if (items == null) return false;
			// True when at least one folder reports ContainsSnippets. Where().Count() enumerates
			// every folder.
			return items.Where(i => i.ContainsSnippets).Count() > 0;
		}


		public static void SetParent(this IEnumerable<SnippetItem> items, Zalvira.WCF.Auction.Biz.SnippetFolder parent)
		{
			if (items == null || parent == null) return;
			foreach (var item in items)
			{
				item.Parent = parent;
			}
		}



		public static AuctionTemplate Find(this List<AuctionTemplate> items, TemplateTypes value)
		{
			if (items == null) return null;
			return items.FirstOrDefault((t) => t.TemplateType == value);
		}

		public static bool Contains(this List<AuctionTemplate> items, TemplateTypes value)
		{
			// A null list gives false, because Find returns null for it.
			return items.Find(value) != null;
		}



		public static Trackable FindById(this IEnumerable<Trackable> trackables, int trackableId)
		{
			// SingleOrDefault throws InvalidOperationException when two trackables share an id.
			return trackables.SingleOrDefault((t) => t.TrackableID == trackableId);
		}



		public static bool Contains(this IEnumerable<TrackableHistory> items, TrackableHistoryMessageType messageType)
        {
			// There is no null guard, so a null sequence throws ArgumentNullException.
			return items.FirstOrDefault((i) => i.MessageType == messageType) != null;
		}



		public static UserActivityItem Find(this List<UserActivityItem> items, UserActivityItem.Actions action)
		{
			if (items == null) return null;
			// Takes the last matching entry in list order. The UserActivityOrderItem overload
			// below takes the first one instead.
			return items.LastOrDefault((i) => i.Action == action);
		}



		public static UserActivityOrderItem Find(this List<UserActivityOrderItem> items, UserActivityOrderItem.Actions action)
		{
			if (items == null) return null;
			return items.FirstOrDefault((i) => i.Action == action);
		}

	}

}
