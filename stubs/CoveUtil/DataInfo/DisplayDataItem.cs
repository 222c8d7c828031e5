// Stand-in for the maker's CoveUtil library (DataInfo): a value shown with a text, as the items
// of a combo box.
using System;
using System.Collections.Generic;

namespace CoveUtil.DataInfo
{
    public sealed class DisplayDataItem<T>
    {
        private readonly Func<T, string> _text;

        public T Item { get; }

        public DisplayDataItem(T item, Func<T, string> text)
        {
            Item = item;
            _text = text;
        }

        public override string ToString()
        {
            return _text(Item);
        }

        /// <summary>Items are equal when their values are, so a selection matches a fresh list.</summary>
        public override bool Equals(object obj)
        {
            var other = obj as DisplayDataItem<T>;
            return other != null && EqualityComparer<T>.Default.Equals(other.Item, Item);
        }

        public override int GetHashCode()
        {
            return Item == null ? 0 : EqualityComparer<T>.Default.GetHashCode(Item);
        }
    }

    /// <summary>Makes DisplayDataItems that share one text function.</summary>
    public sealed class DisplayDataItemFactory<T>
    {
        private readonly Func<T, string> _text;

        public DisplayDataItemFactory(Func<T, string> text)
        {
            _text = text;
        }

        public DisplayDataItem<T> Create(T item)
        {
            return new DisplayDataItem<T>(item, _text);
        }
    }
}
