// Stand-in for the maker's CoveUtil library (DataInfo): a data info over one given object of the
// store (child watches follow that object's children).
using CoveUtil.OmniStore;

namespace CoveUtil.DataInfo
{
    public abstract class BaseSpecificItemDataInfo<T> : BaseDataInfo where T : class, IStorable
    {
        private readonly T _item;

        protected BaseSpecificItemDataInfo(Store Store, T Item)
            : base(Store)
        {
            _item = Item;
        }

        public T Item
        {
            get { return _item; }
        }

        protected override IStorable WatchedItem
        {
            get { return _item; }
        }
    }
}
