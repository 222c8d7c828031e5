// Stand-in for the maker's CoveUtil library (Info): a byte size with its display text.
namespace CoveUtil.Info
{
    public sealed class DataSizeInfo
    {
        private readonly string _text;
        private readonly bool _si;

        public ulong Size { get; }

        /// <summary>Shown as Str.ToHumanSize(size, si).</summary>
        public DataSizeInfo(ulong size, bool si = false)
        {
            Size = size;
            _si = si;
        }

        public DataSizeInfo(long size, bool si = false)
            : this((ulong)size, si)
        {
        }

        /// <summary>Shown as the given text.</summary>
        public DataSizeInfo(string text, ulong size)
        {
            _text = text;
            Size = size;
        }

        public override string ToString()
        {
            return _text ?? Str.ToHumanSize(Size, _si);
        }

        /// <summary>Sizes are equal when their byte counts are.</summary>
        public override bool Equals(object obj)
        {
            var other = obj as DataSizeInfo;
            return other != null && other.Size == Size;
        }

        public override int GetHashCode()
        {
            return Size.GetHashCode();
        }
    }
}
