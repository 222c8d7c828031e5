// Stand-in for the maker's CoveUtil library (OmniStore accessors): all objects of type T in a
// store; Changed follows their additions and removals, and with eachItemChange also their changes.
using System.Collections.Generic;
using CoveUtil.OmniStore;

namespace CoveUtil.OmniStore.Accessors
{
    public sealed class MultipleItemsEach<T> where T : class, IStorable
    {
        public delegate void ChangedEventHandler(MultipleItemsEach<T> sender, ChangedEventArgs e);

        /// <summary>Raised on the store's thread.</summary>
        public event ChangedEventHandler Changed;

        private readonly Store _store;
        private readonly bool _includeDerived;
        private readonly bool _eachItemChange;

        public MultipleItemsEach(Store store, bool includeDerived, bool eachItemChange)
        {
            _store = store;
            _includeDerived = includeDerived;
            _eachItemChange = eachItemChange;
            _store.ItemChangedWeak += Store_ItemChangedWeak;
        }

        public IList<T> Items
        {
            get { return _store.GetObjects<T>(_includeDerived); }
        }

        private void Store_ItemChangedWeak(object sender, Store.ItemChangedWeakEventArgs e)
        {
            if (e.ChangeType == Store.ChangeTypes.Reset || (e.NewItem is T && (_eachItemChange || e.ChangeType != Store.ChangeTypes.Changed)))
                Changed?.Invoke(this, new ChangedEventArgs());
        }
    }
}
