using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Zalvira.Biz.Common
{
    /// <summary>
    /// A read-only view of a collection that reports its changes.
    /// </summary>
    public interface IReadOnlyNotifyCollection<T> : IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
    }

    /// <summary>
    /// A list that reports its changes, as NotifyCollection does.
    /// </summary>
    public interface INotifyCollection<T> : IList<T>, IReadOnlyNotifyCollection<T>
    {
    }
}
