// Stand-in for the maker's CoveNative library: its extension methods on streams.
using System.IO;

namespace CoveNative.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// The bytes from the stream's position to its end.
        /// </summary>
        public static byte[] ToArray(this Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }
    }
}
