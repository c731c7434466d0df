/*
 * Adds or replaces many items in the collection's underlying list without a notification per item,
 * then raises Count, indexer and one Reset change so bound views reload once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LormeBex.Core.Common
{
    /// <summary>
    /// An ObservableCollection that takes a range of items with one Reset notification.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection)
        {
            foreach (var item in collection)
            {
                // Writing to Items skips ObservableCollection's per-item CollectionChanged; a null
                // collection throws before anything is raised.
                Items.Add(item);
            }
            RaiseResetEvent();
        }

        public void ReplaceRange(IEnumerable<T> collection)
        {
            // Copied first, so a collection that reads from this one still yields its items after
            // the clear.
            var items = new List<T>(collection);
            Items.Clear();
            items.ForEach(Items.Add);
            RaiseResetEvent();
        }

        public void RaiseResetEvent()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
