/*
 * Groups storage settings: separate read and write parallelism limits, an optional connection cap,
 * and two keys.
 */
namespace Storage.Options
{
    internal sealed class StorageSettings
    {
        public int MaximumDegreeOfWriteParallelism { get; set; }

        public int MaximumDegreeOfReadParallelism { get; set; }

        /// <summary>
        /// Nullable, so it can stay unset.
        /// </summary>
        public int? MaximumConnectionCount { get; set; }

        public byte[] ChecksumKey { get; set; }

        public string PersistentKey { get; set; }
    }
}
