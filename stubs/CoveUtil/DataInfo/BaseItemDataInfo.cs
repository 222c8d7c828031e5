// Stand-in for the maker's CoveUtil library (DataInfo): a data info over the (first) object of
// type T in the store; any change of a T raises all its properties.
using CoveUtil.OmniStore;

namespace CoveUtil.DataInfo
{
    public abstract class BaseItemDataInfo<T> : BaseDataInfo where T : class, IStorable
    {
        protected BaseItemDataInfo(Store Store)
            : base(Store)
        {
            RegisterWatchType<T>();
        }

        private bool? _isChecked = false;

        /// <summary>Whether this item is the checked (chosen) one of its list.</summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaiseChanged("IsChecked");
            }
        }

        public T Item
        {
            get { return Store.GetFirstObject<T>(); }
        }

        protected override IStorable WatchedItem
        {
            get { return Item; }
        }
    }
}
