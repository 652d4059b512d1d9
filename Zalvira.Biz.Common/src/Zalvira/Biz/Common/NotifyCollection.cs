/*
 * An ObservableCollection that also implements INotifyCollection; the second constructor copies
 * the given items in order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zalvira.Biz.Common
{
    public class NotifyCollection<T> : ObservableCollection<T>, INotifyCollection<T>
    {
        public NotifyCollection() { }
        public NotifyCollection(IEnumerable<T> collection) : base(collection) {}
    }
}
