/*
 * Order item history kinds with message templates, grouped by number range: changes from 1000,
 * marking actions from 2800, cancellation at 2900.
 */
using Zalvira.Legacy.Biz;

namespace Zalvira.WCF.Auction.Biz
{
    public enum OrderItemHistoryType
    {
        [MessageTemplate("unknown")]
        Unknown = 0,
        [MessageTemplate("Order item status changed from $1 to $2")]
        ChangedStatus = 1000,
        [MessageTemplate("Order item assigned item changed from $1 to $2")]
        ChangedItemID = 1001,
        /// <summary>
        /// Obsolete without the error flag, so it still compiles; its template repeats $1 to say
        /// the status stayed unchanged.
        /// </summary>
        [System.Obsolete, MessageTemplate("Invalid order item status change from $1 to $2. Kept at $1")]
        InvalidChangedStatus = 1100,
		/// <summary>
		/// MarkOrderAsPaid uses only $3 and MarkOrderAsShipped $1 and $3, so the source sits in the
		/// third slot even when earlier slots go unused.
		/// </summary>
		[MessageTemplate("Mark order as paid. Source: $3")]
		MarkOrderAsPaid = 2800,
		[MessageTemplate("Mark order as shipped. Tracking: $1 Source: $3")]
		MarkOrderAsShipped = 2801,
		[MessageTemplate("$1 order was cancelled. Source: $3")]
		Cancelled = 2900
    }
}
