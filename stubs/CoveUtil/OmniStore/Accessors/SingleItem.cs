// Stand-in for the maker's CoveUtil library (OmniStore accessors): the single object of type T in
// a store, read and replaced through Item; Changed follows the changes of T objects.
using System;
using CoveUtil.OmniStore;

namespace CoveUtil.OmniStore.Accessors
{
    public sealed class ChangedEventArgs : EventArgs
    {
    }

    public sealed class SingleItem<T> where T : class, IStorable
    {
        public delegate void ChangedEventHandler(SingleItem<T> sender, ChangedEventArgs e);

        /// <summary>Raised (on the store's thread) when an object of type T is added, changed or removed.</summary>
        public event ChangedEventHandler Changed;

        private readonly Store _store;
        private readonly bool _includeDerived;

        public SingleItem(Store store, bool includeDerived)
        {
            _store = store;
            _includeDerived = includeDerived;
            _store.ItemChangedWeak += Store_ItemChangedWeak;
        }

        /// <summary>Setting adds the object in place of the one held before (null removes it).</summary>
        public T Item
        {
            get { return _store.GetFirstObject<T>(_includeDerived); }
            set
            {
                using (_store.UsingLockContext())
                {
                    T old = Item;
                    if (ReferenceEquals(old, value))
                        return;
                    if (old != null)
                        _store.Delete(_store.GetObjectId(old));
                    if (value != null)
                        _store.Add(value);
                }
            }
        }

        private void Store_ItemChangedWeak(object sender, Store.ItemChangedWeakEventArgs e)
        {
            if (e.ChangeType == Store.ChangeTypes.Reset || e.NewItem is T)
                Changed?.Invoke(this, new ChangedEventArgs());
        }
    }
}
