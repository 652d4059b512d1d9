/*
 * Holds two fixed lists of catalog names as static properties. Each getter builds a new list on
 * every read, so a caller may change its copy without affecting later reads.
 */
using System.Collections.Generic;

namespace MivoTec.Common {
    public class Lists {

		/// <summary>
		/// List of CatalogSource
		/// </summary>
		public static List<string> CatalogList {
			get {
				return new List<string>() {
				"Books", "Music", "Video", "DVD", "Video Games", "Software", "Toy",
                "Computer","Classical","Home","Auto Parts",
                "Home Improvement", "Musical Instruments",
                "Wireless", "Photography", "Office",
                "Watch", "CE", "Kitchen", "Baby Products",
                "Sports", "Apparel", "Art","Hobby And Collectible","Grocery","Health and Beauty","Jewelry","Pet Products","Everything Else"
			};
			}
		}

        /// <summary>
        /// Has the same entries as CatalogList except the first, which is "Book" here and "Books"
        /// there, so exact name matching gives different results for the two lists.
        /// </summary>
        public static List<string> RepricingSafeCatalogList {
            get {
                return new List<string>()
                {
                    "Book", "Music", "Video", "DVD", "Video Games", "Software", "Toy",
                    "Computer","Classical","Home","Auto Parts",
                    "Home Improvement", "Musical Instruments",
                    "Wireless", "Photography", "Office",
                    "Watch", "CE", "Kitchen", "Baby Products",
                    "Sports", "Apparel", "Art","Hobby And Collectible","Grocery","Health and Beauty","Jewelry","Pet Products","Everything Else"
                };
            }
        }
    }
}
