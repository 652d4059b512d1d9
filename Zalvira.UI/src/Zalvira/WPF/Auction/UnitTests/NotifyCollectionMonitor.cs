/*
 * Logs each CollectionChanged event argument from the subject in arrival order and exposes the
 * growing list read-only, so a unit test can assert the changes.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Zalvira.WPF.Auction.UnitTests
{ 
    public class NotifyCollectionMonitor
    {
        private readonly List<NotifyCollectionChangedEventArgs> changes;

        public NotifyCollectionMonitor(INotifyCollectionChanged subject)
        {
            changes = new List<NotifyCollectionChangedEventArgs>();

            subject.CollectionChanged += (sender, e) =>
            {
                changes.Add(e);
            };
        }

        public IReadOnlyList<NotifyCollectionChangedEventArgs> Changes => changes;
    }

}
