// Stand-in for the maker's CoveNative library: copying a stream in chunks that grow while they go
// quickly, with progress.
using System;
using System.Diagnostics;
using System.IO;

namespace CoveNative.Extensions
{
    public static class StreamCopyExtensions
    {
        /// <summary>
        /// Copies from the stream's position to its end. Chunks start at minChunkSize; one that
        /// filled and took less than chunkTime doubles the next, up to maxChunkSize. progress (if
        /// any) is given the bytes copied so far after each chunk.
        /// </summary>
        public static void CopyTo(this Stream source, Stream destination, int minChunkSize, int maxChunkSize, TimeSpan chunkTime, Action<long> progress)
        {
            var buffer = new byte[maxChunkSize];
            int chunkSize = minChunkSize;
            long copied = 0;
            var watch = new Stopwatch();
            while (true)
            {
                watch.Restart();
                int read = source.Read(buffer, 0, chunkSize);
                if (read == 0)
                    return;
                destination.Write(buffer, 0, read);
                copied += read;
                if (progress != null)
                    progress(copied);
                if (read == chunkSize && watch.Elapsed < chunkTime)
                    chunkSize = Math.Min(chunkSize * 2, maxChunkSize);
            }
        }
    }
}
