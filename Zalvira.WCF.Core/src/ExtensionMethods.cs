/*
 * Shared helpers used across the service layer: collection and dictionary shortcuts, Marketplace
 * and ResponseMessage lookups, SecureString conversion, checks on Neatoken, and HTML rendering of
 * exception chains. CoreResult relies on ToExceptions and ToHTMLDoc to move exceptions to and from
 * string form.
 */
using MivoTec.Common;
using MivoTec.Common.Auction;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Security;

namespace Zalvira.WCF.Core
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Null or empty input gives an empty list; each string becomes the message of a plain
        /// Exception.
        /// </summary>
        public static List<Exception> ToExceptions(this List<string> items)
        {
            var result = new List<Exception>();
            if (items == null || items.Count == 0)
            {
                return result;
            }
            foreach (var i in items)
            {
                result.Add(new Exception(i));
            }
            return result;
        }

        public static TResult GetValue<TKey, TResult>(this IDictionary<TKey, TResult> source, TKey key, TResult defaultValue = default(TResult))
        {
            // A missing key returns defaultValue instead of throwing as the indexer would.
            if (source.TryGetValue(key, out TResult boolResult))
            {
                return boolResult;
            }
            else
            {
                return defaultValue;
            }
        }

        public static List<TResult> SelectToList<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            // Arguments are checked at call time, and ToList materializes the projection
            // immediately.
            if (source == null)
                throw new ArgumentNullException("source");
            if (selector == null)
                throw new ArgumentNullException("selector");

            return source.Select(selector).ToList();
        }

        public static ObservableCollection<TResult> ToObservableCollection<TResult>(this IEnumerable<TResult> source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            return new ObservableCollection<TResult>(source);
        }

        /// <summary>
        /// Allow for the syntax and semantics of toList
        /// </summary>
        public static SortedSet<TResult> ToSortedSet<TResult>(this IEnumerable<TResult> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // SortedSet drops duplicates under the default comparer, so the count can be smaller
            // than the source.
            return new SortedSet<TResult>(source);
        }

        public static void Remove<TSource>(this ICollection<TSource> source, Func<TSource, bool> predicate)
        {
            // SingleOrDefault throws if more than one element matches; with no match the default
            // value is passed to Remove.
            source.Remove(source.SingleOrDefault(predicate));
        }

        public static TSource RemoveAndGetNextOrPreviousOrDefault<TSource>(this ICollection<TSource> source, TSource item) where TSource : class
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Finds the element right after item by reference identity, before removal changes the
            // collection. Example: in [A, B, C], removing B returns C; removing C finds nothing
            // after it, so the fallback returns B, now last.
            TSource result = source.SkipWhile(i => !object.ReferenceEquals(i, item)).Skip(1).FirstOrDefault();

            // Remove uses the collection's own equality, while the lookup above uses reference
            // identity.
            source.Remove(item);

            if (result == null)
            {
                // Also covers an item not in the collection, and yields null when the collection
                // ends up empty.
                result = source.LastOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Orders a sequence in descending order according to a key but treats a value of 0 as highest
        /// i.e. 3, 4, 0, 6, 5
        /// 0, 6, 5, 4, 3
        /// </summary>
        /// <param name="keySelector"></param>
        public static IEnumerable<TSource> OrderByDescendingWithZeroHighest<TSource>(this IEnumerable<TSource> source, Func<TSource, int> keySelector)
        {
            return source.OrderByDescending(x =>
            {
                int selectedValue = keySelector(x);
                // Zero maps to int.MaxValue, so it ties with a real int.MaxValue;
                // OrderByDescending is stable, so tied elements keep their input order, and
                // negative keys end up last.
                return selectedValue == 0 ? int.MaxValue : selectedValue;
            });
        }

        public static string EmptyIfNull(this string value)
        {
            return value ?? string.Empty;
        }

        public static string NullIfEmpty(this string value)
        {
            // Whitespace-only strings are returned unchanged.
            return string.IsNullOrEmpty(value) ? null : value;
        }

        //
        // MARK: Marketplace LINQ extension methods
        //

        public static Marketplace Get(this List<Marketplace> items, MarketplaceTypes type)
        {
            // First marketplace of that type, or null when none matches.
            return items.FirstOrDefault(i => i.MarketplaceType == type);
        }

        public static Marketplace Get(this List<Marketplace> items, AuctionTypes type)
        {
            // Only these four auction types are converted with MarketplaceType() and looked up;
            // any other value throws.
            switch (type)
            {
                case AuctionTypes.Ebay:
                case AuctionTypes.AmazonUS:
                case AuctionTypes.AmazonCA:
                case AuctionTypes.NewEgg:
                    return items.FirstOrDefault(i => i.MarketplaceType == type.MarketplaceType());
            }
            throw new Exception(string.Format("the {0} is not implemented", type));
        }

        public static IEnumerable<Marketplace> Find(this List<Marketplace> items, MarketplaceTypes type)
        {
            // A null list yields an empty list; otherwise the Where query is lazy, so it reflects
            // later changes to the list.
            if (items == null) { return new List<Marketplace>(); }
            return items.Where(i => i.MarketplaceType == type);
        }

        public static IEnumerable<Marketplace> Find(this IEnumerable<Marketplace> items, MarketplaceTypes type, string clientUserName)
        {
            if (items == null) { return new List<Marketplace>(); }
            return items.Where(i => (i.MarketplaceType == type) && (i.UserName == clientUserName));
        }

        //
        // MARK: SecureString extension methods
        //

        public static SecureString ToSecureString(this string value)
        {
            // The result is made read-only, so later AppendChar calls on it throw.
            var result = new SecureString();
            foreach (char c in value.ToCharArray())
            {
                result.AppendChar(c);
            }
            result.MakeReadOnly();
            return result;
        }

        public static bool Equals(this SecureString secureValue, string unsecureValue)
        {
            // Null on either side gives false, even when both are null; otherwise the decoded text
            // is compared ordinally.
            if (secureValue == null || unsecureValue == null)
            {
                return false;
            }
            return secureValue.ToUnsecureString() == unsecureValue;
        }

        public static string ToUnsecureString(this SecureString value)
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                // Copies the secret into an unmanaged Unicode buffer and builds a managed string
                // from it; the finally block zeroes and frees the buffer even if reading fails.
                ptr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(value);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        //
        // MARK: Neatoken Security Token Extension Methods
        //

        public static bool IsMarketEnabled(this Neatoken token, MarketplaceTypes market)
        {
            // An empty list is taken to mean the token was authenticated without the
            // active-markets option, so this throws rather than returning false.
            if (token.Info.EnabledMarketplaceTypes.Count() == 0)
            {
                throw new Exception("No EnabledMarketplaceTypes were found.  Make sure to include the 'IncludeActiveMarkets' option when autenticating the security token. ");
            }

            return token.Info.EnabledMarketplaceTypes.Count(i => i == market) > 0;
        }

        public static string ShippingTemplateLastUpdated(this Neatoken token)
        {
            if (token.Info.DateLastUpdated.Count() == 0)
            {
                throw new Exception("No ClientDateLastUpdated data was found.  Make sure to include the 'IncludeDateLastUpdatedInfo' option when autenticating the security token. ");
            }
            // Looks up the entry typed shippingProfileLastUpdated and returns its value string.
            return token.Info.DateLastUpdated.Find(a => a.DateLastUpdatedType == "shippingProfileLastUpdated").DateLastUpdatedValue;
        }

        public static Neatoken PrepForNavigation(this Neatoken token, bool isSerializing = false)
        {
            // Sets the same flag on three members and returns the same token for chaining;
            // NavigationObject<T>.Value skips its unset check while IsSerializing is true.
            token.Info.MinimumRequiredVersionWindows.IsSerializing = isSerializing;
            token.Info.MinimumRequiredVersionAndroid.IsSerializing = isSerializing;
            token.Info.UserPermissions.IsSerializing = isSerializing;
            return token;
        }

        /// <summary>
        /// HTML page with the method name and each exception of the chain (type, message, stack trace).
        /// </summary>
        public static string ToHTMLDoc(this Exception ex, string methodName = null)
        {
            var html = new System.Text.StringBuilder("<html><body>");
            html.Append($"<h2>{System.Net.WebUtility.HtmlEncode(methodName ?? string.Empty)}</h2>");
            // Follows InnerException only, so the extra inner exceptions of an AggregateException
            // are not listed; a null ex yields just the heading.
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                // Every piece of text is HTML-encoded, so angle brackets in messages and stack
                // traces render as text.
                html.Append($"<h3>{System.Net.WebUtility.HtmlEncode(e.GetType().FullName)}</h3><p>{System.Net.WebUtility.HtmlEncode(e.Message)}</p><pre>{System.Net.WebUtility.HtmlEncode(e.StackTrace ?? string.Empty)}</pre>");
            }
            return html.Append("</body></html>").ToString();
        }

        //
        // MARK: Response List<Response> Extension Methods
        //

        public static ResponseMessage AddMessage(this List<ResponseMessage> items, ResponseMessage item)
        {
            // A null list is ignored, but the item is still returned so the call can be used
            // inline.
            if (items != null) { items.Add(item); }
            return item;
        }

        public static ResponseMessage Find(this List<ResponseMessage> items, string message)
        {
            if (items == null) { return null; }
            return items.FirstOrDefault(i => i.Message == message);
        }

        public static void AssertHasNoErrors(this IEnumerable<ResponseMessage> items)
        {
            // Only the first error message is thrown; later errors are not reported.
            var responseMessage = items.FirstOrDefault(i => i.MessageType == ResponseTypes.Error);

            if (responseMessage != null)
            {
                throw new Exception(responseMessage.Message);
            }
        }
    }

}
