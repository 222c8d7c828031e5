// Stand-in for the maker's CoveUtil library (DataInfo): a data info over all objects of type T in
// the store. Items is read on first use and read again after the kinds of change of a T that the
// constructor names, which also raise "Items".
using System.Collections.Generic;
using CoveUtil.OmniStore;

namespace CoveUtil.DataInfo
{
    public abstract class BaseItemsDataInfo<T> : BaseDataInfo where T : class, IStorable
    {
        private readonly PropertyChangeTypes _itemsChangeTypes;
        private readonly object _itemsLock = new object();
        private IList<T> _items;

        /// <summary>
        /// GlobalCache is accepted for the callers; every one passes false, which is the only
        /// behaviour here (a list per instance).
        /// </summary>
        protected BaseItemsDataInfo(Store Store, bool GlobalCache = false, PropertyChangeTypes PropertyChangeTypes = PropertyChangeTypes.All)
            : base(Store)
        {
            _itemsChangeTypes = PropertyChangeTypes;
        }

        /// <summary>
        /// summaryEvents are the kinds of change that refresh Items (null: all). requireItems is
        /// accepted for the callers (who pass false); Items is always read on first use. (The
        /// nullable types keep this apart from the other constructor, whose parameters differ
        /// only in name.)
        /// </summary>
        protected BaseItemsDataInfo(Store Store, bool? requireItems, PropertyChangeTypes? summaryEvents)
            : this(Store, false, summaryEvents ?? PropertyChangeTypes.All)
        {
        }

        /// <summary>
        /// The objects of type T as last read; an object may have left the store since. The store's
        /// lock is taken before _itemsLock, the order in which the store's change events take them.
        /// </summary>
        public IEnumerable<T> Items
        {
            get
            {
                using (Store.UsingLockContext())
                lock (_itemsLock)
                    return _items ?? (_items = Store.GetObjects<T>());
            }
        }

        /// <summary>Called for each T added to the store.</summary>
        protected virtual void OnItemAdded(IStorable Item)
        {
        }

        internal override void OnStoreItemChanged(Store.ItemChangedWeakEventArgs e, PropertyChangeTypes type)
        {
            if ((type & _itemsChangeTypes) == 0 || (type != PropertyChangeTypes.Store && !(e.NewItem is T)))
                return;
            lock (_itemsLock)
                _items = null;
            if (type == PropertyChangeTypes.Added)
                OnItemAdded(e.NewItem);
            RaiseChanged("Items");
        }
    }
}
