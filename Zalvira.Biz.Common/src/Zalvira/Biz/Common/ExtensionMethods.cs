using System.Collections.Generic;

namespace Zalvira.Biz.Common {
	/// <summary>
	/// Our extension methods
	/// </summary>
	public static class ExtensionMethods {
		/// <summary>
		/// Extends IEnumerable with a method to convert an IEnumerable to a NotifyCollection.
		/// </summary>
		public static NotifyCollection<T> ToNotifyCollection<T>(this IEnumerable<T> source){
			// The source is enumerated once, into a new collection.
			return new NotifyCollection<T>(source);
		}
    }
}
