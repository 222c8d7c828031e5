// Stand-in for the maker's CloudDriveComm library: the live I/O records of a drive, children of its
// CloudDriveInfo in the store (CloudDriveComm.Info.Performance).
using System;
using CoveUtil.OmniStore;

namespace CloudDriveComm.Info.Performance
{
    /// <summary>
    /// Bytes moved to or from the provider in the last Duration, and the connections used.
    /// </summary>
    public sealed class BandwidthInfo : StorableBase
    {
        public enum BandwidthTypes
        {
            Read,
            Prefetch,
            Write,
        }

        public BandwidthTypes BandwidthType { get; set; }
        public TimeSpan Duration { get; set; }
        public ulong Bytes { get; set; }
        public int ConnectionCount { get; set; }
    }

    public sealed class ThrottlingInfo : StorableBase
    {
        public bool ReadsThrottled { get; set; }
        public bool WritesThrottled { get; set; }
    }

    /// <summary>
    /// Where a request stands in the chunk I/O pipeline.
    /// </summary>
    public enum ChunkIoPipelineStates
    {
        None,
        ReadSinglePartial,
        ReadSinglePartialWrite,
        WriteSingleFullFinal,
        WriteSingleRead,
        WriteSingleReadFinal,
        WriteSingleWrite,
        WriteSingleJoinedToPartialWrite,
        WriteSingleJoinedToFullWrite,
        ReadAlignedFullBlock,
        ReadAlignedBeforeFullBlock,
        ReadAlignedMiddleFullBlock,
        ReadAlignedAfterFullBlock,
        ReadAlignedEntireRequest,
        WriteAlignedReadFullBlock,
        WriteAlignedWriteFullBlock,
        WriteAlignedReadBeforeFullBlock,
        WriteAlignedWriteBeforeFullBlock,
        WriteAlignedWriteMiddleFullBlock,
        WriteAlignedReadAfterFullBlock,
        WriteAlignedWriteAfterFullBlock,
        WriteAlignedReadEntireRequest,
        WriteAlignedWriteEntireRequest,
        WritePreBufferJoining,
        WritePreBufferChecking,
        VerifyVerificationBlockReadOnly,
        VerifyVerificationBlockCopyingToCache,
        VerifyVerificationBlockJoining,
        WriteVerifyVerificationBlock,
        WriteVerifyVerificationBlockJoining,
        VerifyChunkReadOnly,
        WriteVerifyChunk,
        ChunkJoiningReadLock,
        ChunkJoiningWriteLock,
        JoiningToPartialBeforeWrite,
        JoiningToPartialDuringWrite,
        PartialReadExclusiveDownloading,
        CloudDownloadJoiningExclusive,
        InitialCloudDownloadExclusive,
        FinalCloudDownloadExclusive,
        CloudDownloadWaiting,
        CloudDownloadingByAnotherThread,
        TooManyRequestsInFlight,
        ThrottledOnHttpConnectionCount,
        WaitingOnProvider,
    }

    /// <summary>
    /// One read or write of the drive. Timestamps are in store ticks.
    /// </summary>
    public sealed class IoRequestInfo : StorableBase
    {
        public long Id { get; set; }
        public bool IsRead { get; set; }
        public bool IsPrefetch { get; set; }
        public bool IsWriteVerification { get; set; }
        public bool IsRetry { get; set; }
        public bool IsClosed { get; set; }
        public bool WasServicedByCache { get; set; }
        public bool WasShortCircuited { get; set; }
        public long StartedAtTimestamp { get; set; }
        public long ClosedAtTimestamp { get; set; }
        public ulong UnduplicatedChunkNumber { get; set; }
        public uint DuplicatePart { get; set; }
        public ChunkIoPipelineStates ChunkIoPipelineState { get; set; }
        public ulong Offset { get; set; }
        public ulong Length { get; set; }
    }

    /// <summary>
    /// One provider transfer that works on an I/O request. Timestamps are in store ticks; a
    /// ResponseAtTimestamp of 0 means the provider has not answered yet.
    /// </summary>
    public sealed class IoThreadPerformanceInfo : StorableBase
    {
        public long Id { get; set; }
        public long IoRequestId { get; set; }
        public bool IsRead { get; set; }
        public bool IsPrefetch { get; set; }
        public bool IsWriteVerification { get; set; }
        public bool IsRetry { get; set; }
        public bool HasEnded { get; set; }
        public bool CompletedSuccessfully { get; set; }
        public string ErrorMessage { get; set; }
        public string RetryErrorMessage { get; set; }
        public ulong UnduplicatedChunkNumber { get; set; }
        public uint DuplicatePart { get; set; }
        public ulong Offset { get; set; }
        public ulong Length { get; set; }
        public ulong Processed { get; set; }
        public long StartedAtTimestamp { get; set; }
        public long ResponseAtTimestamp { get; set; }
        public long EndedAtTimestamp { get; set; }
    }
}
