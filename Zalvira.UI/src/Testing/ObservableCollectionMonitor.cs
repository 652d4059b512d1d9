/*
 * Records each CollectionChanged event of the given collection in arrival order, so a unit test
 * can inspect the raised actions afterwards. The constructor rejects null and subscribes once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Zalvira.UI.Testing
{
    /// <summary>
    /// Monitors changes to an ObservableCollection to allow for unit test assertion.
    /// </summary>
    public class ObservableCollectionMonitor<T>
    {
        private readonly List<NotifyCollectionChangedEventArgs> changes
            = new List<NotifyCollectionChangedEventArgs>();

        public ObservableCollectionMonitor(INotifyCollectionChanged observableCollection)
        {
            if (observableCollection == null)
                throw new ArgumentNullException(nameof(observableCollection));

            observableCollection.CollectionChanged += ObservableCollection_CollectionChanged;
        }

        private void ObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            changes.Add(e);
        }

        /// <summary>
        /// This is the live list rather than a copy, so it also shows events raised after it was
        /// read.
        /// </summary>
        public IReadOnlyList<NotifyCollectionChangedEventArgs> Changes => changes;
    }
}
