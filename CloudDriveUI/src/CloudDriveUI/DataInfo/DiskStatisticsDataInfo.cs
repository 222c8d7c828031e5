/*
 * Turns one cloud drive's store records into the values a WPF view binds to. These are three pie
 * charts that split the drive's bytes into local cache, pending uploads, prefetch, pinned data and
 * cloud space, plus captions, tooltips and Visibility flags for status tags. Every getter except
 * CloudText holds the store's lock context for its whole read and falls back to an empty slice
 * array, a bare caption, null or Collapsed when the drive or its statistics are missing. The chart
 * getters read the drive's disk and I/O statistics through the two non-bindable helper properties,
 * clamp the raw counters against each other and divide each part by their total to get slice
 * fractions. The constructor ties each watched store type to the names of the properties that
 * depend on it.
 */
using CloudDriveComm.Info;
using CloudDriveComm.Info.Performance;
using CloudDriveUI.My.Resources;
using CloudDriveUI.Themes;
using CloudDriveUI.UI.Model;
using System;
using System.Linq;
using CoveNative.Extensions;
using System.Windows;
using Microsoft.VisualBasic;
using CoveUtil;
using CoveUtil.DataInfo;
using CoveUtil.Extensions;
using CoveUtil.Info;
using CoveUtil.OmniStore;
using CoveNative.Com;

namespace CloudDriveUI.DataInfo
{

    /// <summary>
    /// Wraps a single CloudDriveInfo item held in Main.Store; Item and Store come from the base
    /// class, and every property reads through them.
    /// </summary>
    public sealed class DiskStatisticsDataInfo : BaseSpecificItemDataInfo<CloudDriveInfo>
    {

        /// <summary>
        /// Returns the first DiskStatisticsInfo stored under the drive, or null once the drive is
        /// no longer in the store. The attribute keeps it out of binding, and the chart, caption
        /// and prefetch getters all read their counters through it.
        /// </summary>
        [CoveNative.Util.DataInfoBinder.Attributes.NotDataInfoBindable()]
        public DiskStatisticsInfo DiskStatistics
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return null;
                    return Store.GetFirstObject<DiskStatisticsInfo>(Item);
                }
            }
        }

        /// <summary>
        /// Same lookup for the drive's IoManagerStatisticsInfo. The chart getters only test it for
        /// null and return no slices when it is missing.
        /// </summary>
        [CoveNative.Util.DataInfoBinder.Attributes.NotDataInfoBindable()]
        public IoManagerStatisticsInfo IoManagerStatistics
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return null;
                    return Store.GetFirstObject<IoManagerStatisticsInfo>(Item);
                }
            }
        }

        /// <summary>
        /// Combined chart. The local read map is split into a part not waiting for upload and a
        /// pending-upload part. The cloud side is then either one cloud remainder or, when the
        /// provider reports its used space, cloud-used and cloud-unused parts. Any exception during
        /// the calculation yields an empty slice array. That includes SingleOrDefault finding more
        /// than one matching bandwidth record.
        /// </summary>
        public System.Collections.Generic.IEnumerable<PieSlice> Slices
        {
            get
            {
                try
                {
                    using (Store.UsingLockContext())
                    {
                        if (!Store.IsInStore(Item))
                        {
                            return new PieSlice[0];
                        }

                        var cloudDrive = Item;
                        var diskStats = DiskStatistics;
                        var ioStats = IoManagerStatistics;

                        if (diskStats is null || ioStats is null)
                            return new PieSlice[0];

                        // Other information
                        int chunkCount = (int)cloudDrive.ChunkDuplicationCount;
                        // A duplication count of zero is treated as one copy, so size is never
                        // multiplied down to zero.
                        if (chunkCount == 0)
                            chunkCount = 1;
                        // Example: a 100 GB drive with a duplication count of 2 gives size 200 GB,
                        // unless duplication is pinned-only, in which case size stays 100 GB.
                        ulong size;
                        // Full drive duplication always triggers on 100% of the drive.
                        if (!cloudDrive.PinnedChunkDuplication)
                            size = cloudDrive.Size * (uint)chunkCount;
                        else
                            // However, pinned data is always turned on on new bytes only (0% immediately).
                            size = cloudDrive.Size;

                        var providerUsed = cloudDrive.ProviderUsedSpace;
                        var providerFree = cloudDrive.ProviderFreeSpace;

                        // Stats
                        long readMap = (long)diskStats.ReadMapAllocated;
                        long writeMap = (long)diskStats.WriteMapAllocated;
                        // prefetchAll counts bytes already prefetched. prefetch counts bytes still
                        // being prefetched and is used here only in the no-provider remainder
                        // test.
                        long prefetchAll = (long)diskStats.PrefetchedBytes;
                        long prefetch = (long)diskStats.PrefetchingBytes;
                        ulong cachePinData = diskStats.CachePinnedBytes; // Chunks can only partially be pinned at one time so this is a rounded-down number.

                        // The read map can be larger than the limited size of the drive
                        if (providerUsed.HasValue && providerUsed > size)
                            size = providerUsed.Value;
                        // After these raises, size is at least both providerUsed and readMap, so
                        // the later size − providerUsed captions cannot wrap below zero.
                        if ((ulong)readMap > size)
                            size = (ulong)readMap;

                        // Guaranteed sane values
                        if ((ulong)writeMap > (ulong)readMap)
                            writeMap = readMap;
                        // After both clamps writeMap ≤ readMap and prefetchAll ≤ readMap, so the
                        // readMap − writeMap subtraction below stays non-negative.
                        if ((ulong)prefetchAll > (ulong)readMap)
                            prefetchAll = readMap;

                        // Looks for this drive's single write bandwidth sample taken over 30
                        // seconds. If none is found, or it carries zero bytes, speed and the
                        // upload-time estimate both stay null.
                        var dur = Store.GetObjects<BandwidthInfo>(Item).SingleOrDefault(q => q.BandwidthType == BandwidthInfo.BandwidthTypes.Write && q.Duration == TimeSpan.FromSeconds(30));
                        DataSpeedInfo speed = null;
                        TimeSpan? writeMapTime = null;
                        if (dur != null && dur.Bytes > 0)
                        {
                            speed = new DataSpeedInfo(dur.Bytes, dur.Duration, true);
                            // Time to drain the pending uploads at the recent write rate: for
                            // example, 6,000,000,000 bytes at 10,000,000 bytes per second is 600
                            // seconds.
                            writeMapTime = TimeSpan.FromSeconds(writeMap / speed.BytesPerSecond);
                            // If it takes less than a minute, don't show it (noisy)
                            if (writeMapTime < TimeSpan.FromMinutes(1.0d))
                            {
                                writeMapTime = null;
                            }
                        }

                        // Local data not waiting for upload: 40 GB in the read map with 10 GB
                        // pending gives 30 GB.
                        long readMapNormal = readMap;
                        if ((ulong)writeMap > (ulong)readMap)
                            readMapNormal = 0;
                        else
                            readMapNormal = (long)((ulong)readMap - (ulong)writeMap);

                        long writeMapNormal = writeMap;

                        // Only one set of remainders gets filled. cloudRemainder is filled when
                        // the provider's used space is unknown, and the two provider remainders
                        // when it is known. Which set is filled later decides which cloud slices
                        // are drawn.
                        ulong? cloudRemainder = null;

                        ulong? provUsedRemainder = null;
                        ulong? provUnusedRemainder = null;
                        // Example: with size 100, providerUsed 60, readMapNormal 30 and
                        // writeMapNormal 10, provUsedRemainder is 60 − 10 − 30 = 20 and
                        // provUnusedRemainder is 100 − (20 + 30 + 10) = 40. Each subtraction stops
                        // at zero instead of wrapping the unsigned value.
                        if (providerUsed.HasValue)
                        {
                            provUsedRemainder = providerUsed.Value;
                            if ((ulong)writeMapNormal < providerUsed)
                                provUsedRemainder = provUsedRemainder - (ulong)writeMapNormal;
                            else
                                provUsedRemainder = 0;
                            if ((ulong)readMapNormal < provUsedRemainder)
                                provUsedRemainder = provUsedRemainder - (ulong)readMapNormal;
                            else
                                provUsedRemainder = 0;

                            var providerTotal = provUsedRemainder + (ulong)readMapNormal + (ulong)writeMapNormal;
                            if (providerTotal < size)
                                provUnusedRemainder = size - providerTotal;
                            else
                                provUnusedRemainder = 0;
                        }
                        else
                        {
                            // Without provider figures, the cloud part is size minus readMap, for
                            // example 100 − 40 = 60. It drops to zero once readMap plus the bytes
                            // still being prefetched exceeds size.
                            if ((ulong)size < ((ulong)readMap + (ulong)prefetch))
                                cloudRemainder = 0;
                            else
                                cloudRemainder = size - (ulong)readMap;
                        }

                        // Total of every part that can become a slice. Each slice's fraction is
                        // its part over this sum, so the provider example above gives 0.3, 0.1,
                        // 0.2 and 0.4, totalling 100.
                        decimal sum = (ulong)readMapNormal + (ulong)writeMapNormal + cloudRemainder.GetValueOrDefault(0UL) + provUsedRemainder.GetValueOrDefault(0UL) + provUnusedRemainder.GetValueOrDefault(0UL);

                        var list = new System.Collections.Generic.List<PieSlice>();

                        // The local slice is always added. Its width uses readMapNormal, but its
                        // caption and tooltip show the whole readMap.
                        var readSlice = new PieSlice((double)readMapNormal / (double)sum, StaticStyles.ReadMapSliceBrush, string.Format("Local: {0}", Str.ToHumanSize((ulong)readMap)), string.Format("Local: {0:#,0} B", (ulong)readMap), null);
                        list.Add(readSlice);

                        // The upload slice appears only when something is pending. Its tooltip
                        // adds the drain estimate and speed when the estimate is at least a
                        // minute, and a waiting note when the drive reports that the write
                        // threshold is not met.
                        if ((decimal)writeMapNormal > 0)
                        {
                            var tn = "";
                            if (Item.WriteThresholdNotMet)
                                tn = Constants.vbCrLf + "(waiting for more data to be written)";
                            var writeSlice = new PieSlice((double)((decimal)writeMapNormal / (decimal)sum), StaticStyles.WriteMapSliceBrush, string.Format("To upload: {0}", Str.ToHumanSize((ulong)writeMap)), string.Format("To upload: {0:#,0} B{1}{2}", (ulong)writeMap, writeMapTime.HasValue ? Constants.vbCrLf + Str.ToHumanTimespan(writeMapTime.Value) + " @ " + speed.ToString() : "", tn), null);
                            list.Add(writeSlice);
                        }

                        // The layout drawn matches which remainder variables were filled above.
                        // providerFree only adds the free space to the tooltip and never changes a
                        // slice's width.
                        if (cloudRemainder.HasValue)
                        {
                            // We have to check here since the provider may not be calculated
                            if (providerFree.HasValue)
                            {
                                var cloudSlice = new PieSlice((double)((decimal)cloudRemainder.Value / (decimal)sum), StaticStyles.CloudSliceBrush, string.Format("Cloud: {0}", Str.ToHumanSize(cloudRemainder.Value)), string.Format("Cloud (approximate): {0}\r\nCloud Free: {1} ({2:#,0} B)", Str.ToHumanSize(cloudRemainder.Value), Str.ToHumanSize(providerFree.Value), providerFree.Value), StaticStyles.CloudSliceStrokeBrush);
                                list.Add(cloudSlice);
                            }
                            else
                            {
                                var cloudSlice = new PieSlice((double)((decimal)cloudRemainder.Value / (decimal)sum), StaticStyles.CloudSliceBrush, string.Format("Cloud: {0}", Str.ToHumanSize(cloudRemainder.Value)), string.Format("Cloud (approximate): {0}", Str.ToHumanSize(cloudRemainder.Value)), StaticStyles.CloudSliceStrokeBrush);
                                list.Add(cloudSlice);
                            }
                        }
                        else if (provUsedRemainder.HasValue && provUnusedRemainder.HasValue)
                        {
                            // The width is the provider usage not already counted in the local
                            // slices, while the caption and tooltip show the provider's full used
                            // figure.
                            var providerUsedSlice = new PieSlice((double)((decimal)provUsedRemainder.Value / (decimal)sum), StaticStyles.CloudUsedSliceBrush, string.Format("Cloud Used: {0}", Str.ToHumanSize(providerUsed.Value)), string.Format("Cloud Used: {0:#,0} B", providerUsed.Value), StaticStyles.CloudUsedSliceBrush);
                            list.Add(providerUsedSlice);
                            if (providerFree.HasValue)
                            {
                                // The caption shows size minus provider usage, whereas the width
                                // uses provUnusedRemainder. With the example, the caption reads 40
                                // and the width is 0.4.
                                var providerUnusedSlice = new PieSlice((double)((decimal)provUnusedRemainder.Value / (decimal)sum), StaticStyles.CloudSliceBrush, string.Format("Cloud Unused: {0}", Str.ToHumanSize(size - providerUsed.Value)), string.Format("Cloud Unused: {0:#,0} B\r\nCloud Free: {1} ({2:#,0} B)", size - providerUsed.Value, Str.ToHumanSize(providerFree.Value), providerFree.Value), StaticStyles.CloudSliceBrush);
                                list.Add(providerUnusedSlice);
                            }
                            else
                            {
                                var providerUnusedSlice = new PieSlice((double)((decimal)provUnusedRemainder.Value / (decimal)sum), StaticStyles.CloudSliceBrush, string.Format("Cloud Unused: {0}", Str.ToHumanSize(size - providerUsed.Value)), string.Format("Cloud Unused: {0:#,0} B", size - providerUsed.Value), StaticStyles.CloudSliceBrush);
                                list.Add(providerUnusedSlice);
                            }
                        }

                        return list;
                    }
                }
                catch (Exception ex)
                {
                    return new PieSlice[0];
                }
            }
        }

        /// <summary>
        /// Caption for the local chart: the localized local label followed by the human-readable
        /// read map size. It returns the bare label when statistics are absent or formatting
        /// throws.
        /// </summary>
        public string LocalText
        {
            get
            {
                try
                {
                    using (Store.UsingLockContext())
                    {
                        var diskStats = DiskStatistics;
                        if (diskStats is null)
                            return ResourceUI.General_Local;
                        var readMap = diskStats.ReadMapAllocated;
                        return string.Format("{0}: {1}", ResourceUI.General_Local, Str.ToHumanSize(readMap));
                    }
                }
                catch (Exception ex)
                {
                    return ResourceUI.General_Local;
                }
            }
        }

        /// <summary>
        /// Local cache chart that splits the read map into pinned, plainly cached, prefetched and
        /// pending-upload parts. Slices are added in that order. Each is added only when its own
        /// part is non-zero, except the cached slice, which depends on the total instead.
        /// </summary>
        public System.Collections.Generic.IEnumerable<PieSlice> SlicesLocal
        {
            get
            {
                try
                {
                    using (Store.UsingLockContext())
                    {
                        if (!Store.IsInStore(Item))
                        {
                            return new PieSlice[0];
                        }

                        var cloudDrive = Item;
                        var diskStats = DiskStatistics;
                        IoManagerStatisticsInfo ioStats = IoManagerStatistics;

                        // Disk info
                        var deviceNumber = cloudDrive.StorageDeviceNumber;
                        if (deviceNumber != null)
                        {
                            var basicDisk = Store.GetObjects<BasicDiskInfo>().FirstOrDefault(q => q.Value.DiskIndex == cloudDrive.StorageDeviceNumber.Value);
                            var basicVolumes = basicDisk?.Value.BasicVolumes;
                        }

                        // This chart needs only the disk counters, with no drive size or provider
                        // figures.
                        if (diskStats is null || ioStats is null)
                            return new PieSlice[0];

                        // Stats
                        long readMap = (long)diskStats.ReadMapAllocated;
                        long writeMap = (long)diskStats.WriteMapAllocated;
                        long prefetchAll = (long)diskStats.PrefetchedBytes;
                        long cachePinData = (long)diskStats.CachePinnedBytes; // Chunks can only partially be pinned at one time so this is a rounded-down number.

                        // Guaranteed sane values
                        if ((ulong)writeMap > (ulong)readMap)
                            writeMap = readMap;
                        if ((ulong)prefetchAll > (ulong)readMap)
                            prefetchAll = readMap;
                        // Each of the three sub-parts is clamped to readMap on its own, but their
                        // sum can still exceed readMap. The next step handles that case.
                        if ((ulong)cachePinData > (ulong)readMap)
                            cachePinData = readMap;

                        var dur = Store.GetObjects<BandwidthInfo>(Item).SingleOrDefault(q => q.BandwidthType == BandwidthInfo.BandwidthTypes.Write && q.Duration == TimeSpan.FromSeconds(30));
                        DataSpeedInfo speed = null;
                        TimeSpan? writeMapTime = null;
                        if (dur != null && dur.Bytes > 0)
                        {
                            speed = new DataSpeedInfo(dur.Bytes, dur.Duration, false);
                            writeMapTime = TimeSpan.FromSeconds(writeMap / speed.BytesPerSecond);
                            // If it takes less than a minute, don't show it (noisy)
                            if (writeMapTime < TimeSpan.FromMinutes(1.0d))
                            {
                                writeMapTime = null;
                            }
                        }

                        // Example: readMap 100, writeMap 10, prefetchAll 20 and pinned 30 leave 40
                        // plainly cached. If the three parts together exceed readMap, say 30 each
                        // against 50, the cached part becomes 0.
                        long readMapNormal = readMap;
                        if ((ulong)(writeMap + prefetchAll + cachePinData) > (ulong)readMap)
                            readMapNormal = 0;
                        else
                            readMapNormal = (long)((ulong)readMap - (ulong)(writeMap + prefetchAll + cachePinData));

                        long writeMapNormal = writeMap;
                        long prefetchNormal = prefetchAll;

                        // sum equals readMap when the parts fit inside it (100 in the first
                        // example) and otherwise equals the sum of the parts (90 in the second),
                        // so the fractions of all added slices total 1.
                        long sum = (long)((ulong)readMapNormal + (ulong)writeMapNormal + (ulong)prefetchNormal) + (long)((ulong)cachePinData);

                        var list = new System.Collections.Generic.List<PieSlice>();

                        // The pinned slice comes first. Its tooltip calls the figure approximate
                        // because of the rounding noted above.
                        if ((decimal)cachePinData > 0)
                        {
                            var pinSlice = new PieSlice((double)((decimal)cachePinData / (decimal)sum), StaticStyles.PinnedSliceBrush, string.Format("Pinned: {0}", Str.ToHumanSize((ulong)cachePinData)), string.Format("Pinned (approximate): {0}", Str.ToHumanSize((ulong)cachePinData)), null);
                            list.Add(pinSlice);
                        }
                        // With a zero sum no slice is created at all, since every other slice
                        // needs a positive part, so no division by zero is reached.
                        if ((decimal)sum > 0)
                        {
                            // This caption shows the cached remainder readMapNormal, not the whole
                            // read map as in the combined chart.
                            var readSlice = new PieSlice((double)((decimal)readMapNormal / (decimal)sum), StaticStyles.ReadMapSliceBrush, string.Format("Cached: {0}", Str.ToHumanSize((ulong)readMapNormal)), string.Format("Cached: {0:#,0} B", (ulong)readMapNormal), null);
                            list.Add(readSlice);
                        }
                        if ((decimal)prefetchNormal > 0)
                        {
                            var prefetchSlice = new PieSlice((double)((decimal)prefetchNormal / (decimal)sum), StaticStyles.PrefetchedSliceBrush, string.Format("Prefetched: {0}", Str.ToHumanSize((ulong)prefetchAll)), string.Format("Prefetched: {0:#,0} B", (ulong)prefetchAll), null);
                            list.Add(prefetchSlice);
                        }
                        if ((decimal)writeMapNormal > 0)
                        {
                            var tn = "";
                            if (Item.WriteThresholdNotMet)
                                tn = Constants.vbCrLf + "(waiting for more data to be written)";
                            var writeSlice = new PieSlice((double)((decimal)writeMapNormal / (decimal)sum), StaticStyles.WriteMapSliceBrush, string.Format("To upload: {0}", Str.ToHumanSize((ulong)writeMap)), string.Format("To upload: {0:#,0} B{1}{2}", (ulong)writeMap, writeMapTime.HasValue ? Constants.vbCrLf + Str.ToHumanTimespan(writeMapTime.Value) + " @ " + speed.ToString() : "", tn), null);
                            list.Add(writeSlice);
                        }

                        return list;
                    }
                }
                catch (Exception ex)
                {
                    return new PieSlice[0];
                }
            }
        }

        /// <summary>
        /// A constant caption for the cloud chart, read without taking the lock.
        /// </summary>
        public string CloudText
        {
            get
            {
                // It's literally impossible to say how much is actually written to the cloud
                return ResourceUI.General_Total;
            }
        }

        /// <summary>
        /// Cloud chart showing local data, data still being prefetched, and the rest of the drive's
        /// capacity. The rest is split into provider-used and unused space when the provider
        /// reports usage, or shown as one approximate cloud slice otherwise. Exceptions give an
        /// empty chart.
        /// </summary>
        public System.Collections.Generic.IEnumerable<PieSlice> SlicesCloud
        {
            get
            {
                try
                {
                    using (Store.UsingLockContext())
                    {

                        if (!Store.IsInStore(Item))
                        {
                            return new PieSlice[0];
                        }

                        var cloudDrive = Item;
                        var diskStats = DiskStatistics;
                        IoManagerStatisticsInfo ioStats = IoManagerStatistics;

                        // Disk info
                        var deviceNumber = cloudDrive.StorageDeviceNumber;
                        if (deviceNumber != null)
                        {
                            var basicDisk = Store.GetObjects<BasicDiskInfo>().FirstOrDefault(q => q.Value.DiskIndex == cloudDrive.StorageDeviceNumber.Value);
                            var basicVolumes = basicDisk?.Value.BasicVolumes;
                        }

                        if (diskStats is null || ioStats is null)
                            return new PieSlice[0];

                        // Other information
                        int chunkCount = (int)cloudDrive.ChunkDuplicationCount;
                        if (chunkCount == 0)
                            chunkCount = 1;
                        // Same derivation as the combined chart: 100 GB with two copies gives 200
                        // GB, unless only pinned data is duplicated.
                        ulong size;
                        // Full drive duplication always triggers 100% of the drive, so we can trust the size calculation.
                        if (!cloudDrive.PinnedChunkDuplication)
                            size = cloudDrive.Size * (uint)chunkCount;
                        else
                            // However, pinned data is always turned on on new bytes only (0% immediately).
                            size = cloudDrive.Size;

                        var providerUsed = cloudDrive.ProviderUsedSpace;
                        var providerFree = cloudDrive.ProviderFreeSpace;

                        // Stats
                        long readMap = (long)diskStats.ReadMapAllocated;
                        // Only the bytes still being prefetched are used here. The write map and
                        // pinned counters play no part in this chart.
                        long prefetch = (long)diskStats.PrefetchingBytes;

                        // Items are counted in one of multiple ways. Since providerUsed does not fully disambiguate what is prefetch, writemap etc.
                        // We should use it as is. The total of all items would be too large if we added like we used to.
                        if (providerUsed.HasValue)
                        {
                            // The read map can be larger than the limited size of the drive
                            if (providerUsed > size)
                                size = providerUsed.Value;
                            // These raises keep size at least providerUsed and readMap, so the
                            // size − providerUsed captions below cannot wrap.
                            if ((ulong)readMap > size)
                                size = (ulong)readMap;

                            // Example: size 100, providerUsed 70, readMap 40 and prefetch 10 give
                            // providerUsedNormal 70 − 40 = 30, then 30 − 10 = 20. providerUsageSum
                            // is then 20 + 10 + 40 = 70 and the unused remainder is 100 − 70 = 30.
                            var readMapNormal = readMap;
                            long prefetchNormal = prefetch;
                            long providerUsedNormal = (long)providerUsed.Value;
                            if ((ulong)readMapNormal < (ulong)providerUsedNormal) // This situation may happen if pinned chunks are >20%.
                                providerUsedNormal = (long)((ulong)providerUsedNormal - (ulong)readMapNormal);
                            else
                                providerUsedNormal = 0;
                            if ((ulong)prefetchNormal < (ulong)providerUsedNormal) // Situation may happen too.
                                providerUsedNormal = (long)((ulong)providerUsedNormal - (ulong)prefetchNormal);
                            else
                                providerUsedNormal = 0;
                            // prefetchNormal is not clamped, so when readMap plus prefetch exceeds
                            // providerUsed this sum exceeds providerUsed. For example,
                            // providerUsed 30 with readMap 40 and prefetch 10 gives 50.
                            long providerUsageSum = (long)((ulong)providerUsedNormal + (ulong)prefetchNormal + (ulong)readMapNormal);

                            long remainder;
                            if ((ulong)providerUsageSum < (ulong)size)
                                remainder = (long)(size - (ulong)providerUsageSum);
                            else
                                remainder = 0;

                            // sum is the larger of size and providerUsageSum, so the slices total
                            // 1. The example yields 0.4, 0.1, 0.2 and 0.3. A zero sum makes the
                            // decimal divisions throw, which the catch turns into an empty chart.
                            long sum = (long)((ulong)providerUsageSum + (ulong)remainder);

                            var list = new System.Collections.Generic.List<PieSlice>();

                            var readSlice = new PieSlice((double)((decimal)readMapNormal / (decimal)sum), StaticStyles.ReadMapSliceBrush, string.Format("Local: {0}", Str.ToHumanSize((ulong)readMap)), string.Format("Local: {0:#,0} B", (ulong)readMap), null);
                            list.Add(readSlice);

                            if ((decimal)prefetchNormal > 0)
                            {
                                var prefetchSlice = new PieSlice((double)((decimal)prefetchNormal / (decimal)sum), StaticStyles.PrefetchingSliceBrush, string.Format("Prefetching: {0}", Str.ToHumanSize((ulong)prefetch)), string.Format("Prefetching: {0:#,0} B", (ulong)prefetch), StaticStyles.PrefetchingSliceBrush);
                                list.Add(prefetchSlice);
                            }

                            // The used and unused slices are added even when their part is zero,
                            // unlike the prefetching slice.
                            var providerUsedSlice = new PieSlice((double)((decimal)providerUsedNormal / (decimal)sum), StaticStyles.CloudUsedSliceBrush, string.Format("Cloud Used: {0}", Str.ToHumanSize(providerUsed.Value)), string.Format("Cloud Used: {0:#,0} B", providerUsed.Value), StaticStyles.CloudUsedSliceBrush);
                            list.Add(providerUsedSlice);

                            if (providerFree.HasValue)
                            {
                                var providerUnusedSlice = new PieSlice((double)((decimal)remainder / (decimal)sum), StaticStyles.CloudSliceBrush, string.Format("Cloud Unused: {0}", Str.ToHumanSize(size - providerUsed.Value)), string.Format("Cloud Unused: {0:#,0} B\r\nCloud Free: {1} ({2:#,0} B)", size - providerUsed.Value, Str.ToHumanSize(providerFree.Value), providerFree.Value), StaticStyles.CloudSliceBrush);
                                list.Add(providerUnusedSlice);
                            }
                            else
                            {
                                var providerUnusedSlice = new PieSlice((double)((decimal)remainder / (decimal)sum), StaticStyles.CloudSliceBrush, string.Format("Cloud Unused: {0}", Str.ToHumanSize(size - providerUsed.Value)), string.Format("Cloud Unused: {0:#,0} B", size - providerUsed.Value), StaticStyles.CloudSliceBrush);
                                list.Add(providerUnusedSlice);
                            }

                            return list;
                        }
                        else
                        {
                            // Without provider figures, size is only raised to readMap. The cloud
                            // part is whatever remains after local and prefetching bytes: size
                            // 100, readMap 40 and prefetch 10 give a remainder of 50.
                            if ((ulong)readMap > size)
                                size = (ulong)readMap;

                            long readMapAll = readMap;
                            long prefetchAll = prefetch;
                            long sizeRemainder = 0;
                            if (size < ((ulong)readMap) + (ulong)prefetch)
                                sizeRemainder = 0;
                            else
                                sizeRemainder = (long)(size - ((ulong)readMap + (ulong)prefetch));
                            // sum is the larger of size and readMap + prefetch, which is 100 in
                            // the example.
                            long sum = (long)((ulong)sizeRemainder + (ulong)prefetchAll + (ulong)readMapAll);
                            var list = new System.Collections.Generic.List<PieSlice>();

                            var readSlice = new PieSlice((double)((decimal)readMapAll / (decimal)sum), StaticStyles.ReadMapSliceBrush, string.Format("Local: {0}", Str.ToHumanSize((ulong)readMap)), string.Format("Local: {0} ({1:#,0} B)", Str.ToHumanSize((ulong)readMap), (ulong)readMap), null);
                            list.Add(readSlice);

                            if ((decimal)prefetchAll > 0)
                            {
                                var prefetchSlice = new PieSlice((double)((decimal)prefetchAll / (decimal)sum), StaticStyles.PrefetchingSliceBrush, string.Format("Prefetching: {0}", Str.ToHumanSize((ulong)prefetch)), string.Format("Prefetching: {0} ({1:#,0} B)", Str.ToHumanSize((ulong)prefetch), (ulong)prefetch), StaticStyles.PrefetchingSliceBrush);
                                list.Add(prefetchSlice);
                            }

                            if ((decimal)sizeRemainder > 0)
                            {
                                // The width is sizeRemainder, but the caption adds the prefetching
                                // bytes back, showing 60 in the example.
                                var remainderSlice = new PieSlice((double)((decimal)sizeRemainder / (decimal)sum), StaticStyles.CloudSliceBrush, string.Format("Cloud: {0}", Str.ToHumanSize((ulong)sizeRemainder + (ulong)prefetchAll)), string.Format("Cloud (approximate): {0}", Str.ToHumanSize((ulong)sizeRemainder + (ulong)prefetchAll)), StaticStyles.CloudSliceStrokeBrush);
                                list.Add(remainderSlice);
                            }
                            return list;
                        }
                    }
                }
                catch (Exception ex)
                {
                    return new PieSlice[0];
                }
            }
        }

        /// <summary>
        /// Shows the prefetch indicator only while bytes are being prefetched. Missing statistics
        /// or a zero counter collapse it.
        /// </summary>
        public System.Windows.Visibility PrefetchVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    var diskStats = DiskStatistics;
                    if (diskStats is null)
                        return System.Windows.Visibility.Collapsed;
                    if ((decimal)diskStats.PrefetchingBytes > 0)
                        return System.Windows.Visibility.Visible;
                    return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Fills the localized template with the prefetching size and the hit rate in percent; 30
        /// hits out of 40 attempts gives 75. The division is floating-point, so zero attempts gives
        /// a non-finite value rather than an exception. Returns null when statistics are absent.
        /// </summary>
        public string PrefetchToolTip
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    var diskStats = DiskStatistics;
                    if (diskStats is null)
                        return null;
                    return string.Format(ResourceUI.DiskStatistics_PrefetchToolTip, Str.ToHumanSize(diskStats.PrefetchingBytes), (double)diskStats.PrefetchHits / diskStats.PrefetchAttempts * 100.0d);
                }
            }
        }

        /// <summary>
        /// Starts with the base duplication tooltip and adds, after a blank line, the partial-drive
        /// text only when partial duplication is on and pinned duplication is off. Every other
        /// in-store case, pinned duplication included, gets the full-drive text.
        /// </summary>
        public string DuplicationToolTip
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return ResourceUI.DriveSelectionBar_DuplicationTagToolTip;
                    if (Item.PartialChunkDuplication && !Item.PinnedChunkDuplication)
                        return string.Format("{0}{1}{2}{3}", ResourceUI.DriveSelectionBar_DuplicationTagToolTip, Constants.vbCrLf, Constants.vbCrLf, ResourceUI.DataDuplication_PartialDriveEnabledToolTip);
                    else
                        return string.Format("{0}{1}{2}{3}", ResourceUI.DriveSelectionBar_DuplicationTagToolTip, Constants.vbCrLf, Constants.vbCrLf, ResourceUI.DataDuplication_FullDriveEnabledToolTip);
                }
            }
        }

        /// <summary>
        /// Visible when the drive keeps more than one copy of each chunk and the pinned duplication
        /// tag is hidden, so the two tags never show together. It reads PinnedDuplicationVisibility
        /// while already inside its own lock context.
        /// </summary>
        public Visibility DuplicationVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;
                    if (Item.ChunkDuplicationCount > 1 && PinnedDuplicationVisibility == Visibility.Collapsed)
                        return Visibility.Visible;
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Visible only when pinned chunk duplication is on and the checksum algorithm is neither
        /// SHA1 nor None. With either of those two algorithms, the pinned tag stays hidden even if
        /// pinned duplication is set.
        /// </summary>
        public Visibility PinnedDuplicationVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;
                    if (Item.ChecksumAlgorithm != CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.ChecksumAlgorithms.SHA1 && Item.ChecksumAlgorithm != CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.ChecksumAlgorithms.None)
                    {
                        if (Item.PinnedChunkDuplication)
                            return Visibility.Visible;
                        return Visibility.Collapsed;
                    }

                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Visible only for a drive still in the store that is flagged as having no provider.
        /// </summary>
        public Visibility NoConnectionVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;
                    if (Item.IsNoProvider)
                        return Visibility.Visible;
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Visible only for a drive still in the store that is flagged read-only.
        /// </summary>
        public Visibility ReadOnlyVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;
                    if (Item.IsReadOnly)
                        return Visibility.Visible;
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Visible when the drive has at least one basic volume and none of those volumes has an
        /// access path that passes IsRootDirectory. A null or empty volume list leaves it
        /// collapsed.
        /// </summary>
        public Visibility NoDriveLetterVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    var vols = Item.GetBasicVolumes(Store);
                    if (vols != null && vols.Any())
                    {
                        if (vols.All(a => !a.AccessPaths.Any(q => q.sAccessPath.IsRootDirectory())))
                            return Visibility.Visible;
                        return Visibility.Collapsed;
                    }
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Pairs each watched store type with the property names tied to it. Disk and I/O
        /// statistics stored under the drive are tied to the charts, and the disk statistics also
        /// to the prefetch and caption properties. Basic disks and volumes are tied to the charts,
        /// and volumes also to NoDriveLetterVisibility. The names are plain strings, so renaming a
        /// property means changing the matching string here.
        /// </summary>
        public DiskStatisticsDataInfo(CloudDriveInfo CloudDrive) : base(Main.Store, CloudDrive)
        {
            RegisterWatchType<CloudDriveInfo>();
            RegisterChildWatchType<DiskStatisticsInfo>("Slices", "SlicesLocal", "SlicesCloud", "PrefetchVisibility", "PrefetchToolTip", "LocalText", "CloudText");
            RegisterChildWatchType<IoManagerStatisticsInfo>("Slices", "SlicesLocal", "SlicesCloud");
            RegisterWatchType<BasicDiskInfo>("Slices", "SlicesLocal", "SlicesCloud");
            RegisterWatchType<BasicVolumeInfo>("Slices", "SlicesLocal", "SlicesCloud", "NoDriveLetterVisibility");

            CoalescePropertyChanges = true;
        }

        /// <summary>
        /// Adds nothing of its own and returns whatever the base handler returns for the property
        /// name.
        /// </summary>
        protected override System.Boolean OnPropertyChanged(System.String PropertyName)
        {
            return base.OnPropertyChanged(PropertyName);
        }
    }
}
