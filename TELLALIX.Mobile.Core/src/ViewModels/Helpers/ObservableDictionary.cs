/*
 * Dictionary wrapper for binding. Each indexer set and each Clear raises change events for Count,
 * for the indexer, and a collection Reset. Reads, ContainsKey and enumeration go straight to the
 * inner dictionary without events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace TELLALIX.Mobile.Core.ViewModels.Helpers
{
    /// <summary>
    /// Dictionary that tells bound views when its entries change.
    /// </summary>
    public class ObservableDictionary<TKey, TValue>
        : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Only the indexer setter and Clear change this dictionary, and both call OnChanged.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count
        {
            get { return _items.Count; }
        }

        public TValue this[TKey key]
        {
            get { return _items[key]; }
            set
            {
                _items[key] = value;
                // The setter adds a new key or replaces an existing value. Both cases raise the
                // same events, even when the value does not change.
                OnChanged();
            }
        }

        public bool ContainsKey(TKey key)
        {
            return _items.ContainsKey(key);
        }

        public void Clear()
        {
            _items.Clear();
            // Clearing an empty dictionary still raises every event.
            OnChanged();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            // "Item[]" is the property name bindings watch for indexer changes.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            // A Reset is raised instead of per-item arguments, so listeners must re-read every
            // entry.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
