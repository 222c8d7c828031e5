/*
 * Exposes one cloud drive's transfer state to the UI as brushes, connection counts, speed strings,
 * tooltips, visibility flags and an upload pause toggle. Each bandwidth getter takes the shared
 * Store's lock and looks for a BandwidthInfo attached to the drive that matches a type (Read,
 * Prefetch or Write) and a window length (2 s or 10 s). If the drive is not in the store or no
 * record matches, it returns an empty record of that type. Download figures add the Read and
 * Prefetch records together, while upload figures use Write only. The constructor registers the
 * watched child types and subscribes to an update-check object, whose changes re-raise the
 * license-related properties.
 */
using System;
using System.Linq;
using System.Windows.Media;
using App.Licensing2;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.Performance;
using CloudDriveDialogs;
using CloudDriveUI.My.Resources;
using CloudDriveUI.Themes;
using CoveUtil.DataInfo;
using CoveUtil.Info;
using CoveUtil.OmniStore;
using StaticStyles = CloudDriveUI.Themes.StaticStyles;

namespace CloudDriveUI.DataInfo;

public sealed class BandwidthDataInfo : BaseSpecificItemDataInfo<CloudDriveInfo>
{
    /// <summary>
    /// Set to 2 seconds in the static constructor; records with this Duration supply the connection
    /// counts used by the brushes, count texts and tooltip connection lines.
    /// </summary>
    public static readonly TimeSpan InstantaneousWindow;

    /// <summary>
    /// Set to 10 seconds; records with this Duration supply the byte totals for the speed texts,
    /// and their Duration is also the divisor that turns bytes into a rate.
    /// </summary>
    public static readonly TimeSpan LongWindow;

    public static readonly TimeSpan ExtendedWindow;

    private UpdateCheckDataInfo _updateCheck;

    /// <summary>
    /// Lookup pattern shared by all six bandwidth properties: an empty record of the wanted type is
    /// built first and assigned to result, so it is returned unchanged when the drive is absent
    /// from the store; SingleOrDefault throws if two records match both type and window, and ??
    /// falls back to the empty record when none match.
    /// </summary>
    private BandwidthInfo LongReadBandwidth
    {
        get
        {
            Store store = base.Store;
            BandwidthInfo result;
            // IsInStore and GetObjects run under the same lock, so the drive cannot be removed
            // between the check and the query.
            using (var disposableContext = store.UsingLockContext())
            {
                BandwidthInfo bandwidthInfo = (BandwidthInfo)(result = new BandwidthInfo
                {
                    BandwidthType = BandwidthInfo.BandwidthTypes.Read
                });
                if (base.Store.IsInStore(base.Item))
                {
                    result = base.Store.GetObjects<BandwidthInfo>(base.Item).SingleOrDefault((BandwidthInfo x) => x.BandwidthType == BandwidthInfo.BandwidthTypes.Read && x.Duration == BandwidthDataInfo.LongWindow) ?? bandwidthInfo;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Read record for the 2-second window; its ConnectionCount drives DownloadBrush,
    /// DownloadCountText and the non-prefetch tooltip line.
    /// </summary>
    private BandwidthInfo InstantaneousReadBandwidth
    {
        get
        {
            Store store = base.Store;
            BandwidthInfo result;
            using (var disposableContext = store.UsingLockContext())
            {
                BandwidthInfo bandwidthInfo = (BandwidthInfo)(result = new BandwidthInfo
                {
                    BandwidthType = BandwidthInfo.BandwidthTypes.Read
                });
                if (base.Store.IsInStore(base.Item))
                {
                    result = base.Store.GetObjects<BandwidthInfo>(base.Item).SingleOrDefault((BandwidthInfo x) => x.BandwidthType == BandwidthInfo.BandwidthTypes.Read && x.Duration == BandwidthDataInfo.InstantaneousWindow) ?? bandwidthInfo;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Prefetch record for the 10-second window; its Bytes are added to the read bytes in
    /// DownloadSpeedText.
    /// </summary>
    private BandwidthInfo LongReadPrefetchBandwidth
    {
        get
        {
            Store store = base.Store;
            BandwidthInfo result;
            using (var disposableContext = store.UsingLockContext())
            {
                BandwidthInfo bandwidthInfo = (BandwidthInfo)(result = new BandwidthInfo
                {
                    BandwidthType = BandwidthInfo.BandwidthTypes.Prefetch
                });
                if (base.Store.IsInStore(base.Item))
                {
                    result = base.Store.GetObjects<BandwidthInfo>(base.Item).SingleOrDefault((BandwidthInfo x) => x.BandwidthType == BandwidthInfo.BandwidthTypes.Prefetch && x.Duration == BandwidthDataInfo.LongWindow) ?? bandwidthInfo;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Prefetch record for the 2-second window; its connection count adds into the download count
    /// and can select the prefetch brush.
    /// </summary>
    private BandwidthInfo InstantaneousReadPrefetchBandwidth
    {
        get
        {
            Store store = base.Store;
            BandwidthInfo result;
            using (var disposableContext = store.UsingLockContext())
            {
                BandwidthInfo bandwidthInfo = (BandwidthInfo)(result = new BandwidthInfo
                {
                    BandwidthType = BandwidthInfo.BandwidthTypes.Prefetch
                });
                if (base.Store.IsInStore(base.Item))
                {
                    result = base.Store.GetObjects<BandwidthInfo>(base.Item).SingleOrDefault((BandwidthInfo x) => x.BandwidthType == BandwidthInfo.BandwidthTypes.Prefetch && x.Duration == BandwidthDataInfo.InstantaneousWindow) ?? bandwidthInfo;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Write record for the 10-second window; its Bytes and Duration give UploadSpeedText.
    /// </summary>
    private BandwidthInfo LongWriteBandwidth
    {
        get
        {
            Store store = base.Store;
            BandwidthInfo result;
            using (var disposableContext = store.UsingLockContext())
            {
                BandwidthInfo bandwidthInfo = (BandwidthInfo)(result = new BandwidthInfo
                {
                    BandwidthType = BandwidthInfo.BandwidthTypes.Write
                });
                if (base.Store.IsInStore(base.Item))
                {
                    result = base.Store.GetObjects<BandwidthInfo>(base.Item).SingleOrDefault((BandwidthInfo x) => x.BandwidthType == BandwidthInfo.BandwidthTypes.Write && x.Duration == BandwidthDataInfo.LongWindow) ?? bandwidthInfo;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Write record for the 2-second window; a nonzero ConnectionCount colours UploadBrush.
    /// </summary>
    private BandwidthInfo InstantaneousWriteBandwidth
    {
        get
        {
            Store store = base.Store;
            BandwidthInfo result;
            using (var disposableContext = store.UsingLockContext())
            {
                BandwidthInfo bandwidthInfo = (BandwidthInfo)(result = new BandwidthInfo
                {
                    BandwidthType = BandwidthInfo.BandwidthTypes.Write
                });
                if (base.Store.IsInStore(base.Item))
                {
                    result = base.Store.GetObjects<BandwidthInfo>(base.Item).SingleOrDefault((BandwidthInfo x) => x.BandwidthType == BandwidthInfo.BandwidthTypes.Write && x.Duration == BandwidthDataInfo.InstantaneousWindow) ?? bandwidthInfo;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Unlike the bandwidth lookups, FirstOrDefault takes the first record when several exist
    /// instead of throwing, and a fresh ThrottlingInfo stands in when there is none.
    /// </summary>
    private ThrottlingInfo Throttling
    {
        get
        {
            Store store = base.Store;
            ThrottlingInfo result;
            using (var disposableContext = store.UsingLockContext())
            {
                if (!base.Store.IsInStore(base.Item))
                {
                    result = new ThrottlingInfo();
                }
                else
                {
                    result = base.Store.GetObjects<ThrottlingInfo>(base.Item).FirstOrDefault() ?? new ThrottlingInfo();
                }
            }
            return result;
        }
    }

    public Brush UploadBrush
    {
        get
        {
            // Any nonzero write connection count in the 2-second window selects the write colour;
            // zero gives gray.
            if (InstantaneousWriteBandwidth.ConnectionCount != 0)
            {
                return StaticStyles.WriteMapSliceBrush;
            }
            return Brushes.Gray;
        }
    }

    public string UploadCountText => "x" + InstantaneousWriteBandwidth.ConnectionCount;

    public string UploadSpeedText
    {
        get
        {
            BandwidthInfo longWriteBandwidth = LongWriteBandwidth;
            // Rate is bytes divided by window seconds, e.g. 1,250,000 bytes over a 10 s record
            // gives 125,000 bytes per second passed in; a record with zero Duration makes this
            // double division yield NaN or infinity rather than throw.
            return new DataSpeedInfo((double)longWriteBandwidth.Bytes / longWriteBandwidth.Duration.TotalSeconds, isBitRate: true, DataSpeedInfo.SpeedTypes.BIT).ToString();
        }
    }

    public string UploadToolTip
    {
        get
        {
            BandwidthInfo longWriteBandwidth = LongWriteBandwidth;
            BandwidthInfo instantaneousWriteBandwidth = InstantaneousWriteBandwidth;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            // The average label shows the long window's seconds rounded, so a 10-second record
            // prints "10s average".
            stringBuilder.AppendLine(string.Format("Uploading: {0} ({1}s average)", UploadSpeedText, Math.Round(longWriteBandwidth.Duration.TotalSeconds)));
            stringBuilder.AppendLine(string.Format("x{0} new and ongoing connections in the past second.", instantaneousWriteBandwidth.ConnectionCount));
            if (UploadsThrottled == System.Windows.Visibility.Visible)
            {
                stringBuilder.AppendLine("Server is throttling uploads.");
            }
            // Relies on the update-check status, so it only appears once that status has a value
            // that is not Valid.
            if (UploadsLimitedDueToUpdatesVisibility == System.Windows.Visibility.Visible)
            {
                stringBuilder.AppendLine("Uploads are being limited due to an invalid license.");
            }
            // Every line was added with AppendLine, so trailing CR/LF is trimmed to avoid a blank
            // last line in the tooltip.
            return stringBuilder.ToString().TrimEnd('\r', '\n');
        }
    }

    public Brush DownloadBrush
    {
        get
        {
            BandwidthInfo instantaneousReadBandwidth = InstantaneousReadBandwidth;
            BandwidthInfo instantaneousReadPrefetchBandwidth = InstantaneousReadPrefetchBandwidth;
            // Gray only when neither reads nor prefetches had connections in the 2-second window.
            if (instantaneousReadBandwidth.ConnectionCount == 0 && instantaneousReadPrefetchBandwidth.ConnectionCount == 0)
            {
                return Brushes.Gray;
            }
            int connectionCount = instantaneousReadBandwidth.ConnectionCount;
            // Ordinary reads take precedence: the prefetch colour shows only when the read count
            // is not positive and the prefetch count is nonzero, e.g. 0 reads and 3 prefetches.
            return ((connectionCount > 0) ? StaticStyles.ReadMapSliceBrush : StaticStyles.PrefetchedSliceBrush);
        }
    }

    /// <summary>
    /// Sum is checked, so a total beyond int range throws OverflowException; 3 reads plus 2
    /// prefetches renders "x5".
    /// </summary>
    public string DownloadCountText => "x" + checked(InstantaneousReadBandwidth.ConnectionCount + InstantaneousReadPrefetchBandwidth.ConnectionCount);

    public string DownloadSpeedText
    {
        get
        {
            BandwidthInfo longReadBandwidth = LongReadBandwidth;
            BandwidthInfo longReadPrefetchBandwidth = LongReadPrefetchBandwidth;
            // Prefetch bytes are added to read bytes (checked, so a long overflow throws) and
            // divided by the read record's Duration only; since both are looked up with
            // LongWindow, e.g. 8,000,000 + 2,000,000 bytes over 10 s gives 1,000,000 bytes per
            // second.
            return new DataSpeedInfo(checked((double)(longReadBandwidth.Bytes + longReadPrefetchBandwidth.Bytes)) / longReadBandwidth.Duration.TotalSeconds, isBitRate: true, DataSpeedInfo.SpeedTypes.BIT).ToString();
        }
    }

    public string DownloadToolTip
    {
        get
        {
            BandwidthInfo longReadBandwidth = LongReadBandwidth;
            _ = LongReadPrefetchBandwidth;
            BandwidthInfo instantaneousReadBandwidth = InstantaneousReadBandwidth;
            BandwidthInfo instantaneousReadPrefetchBandwidth = InstantaneousReadPrefetchBandwidth;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine(string.Format("Downloading: {0} ({1}s average)", DownloadSpeedText, Math.Round(longReadBandwidth.Duration.TotalSeconds)));
            stringBuilder.AppendLine(string.Format("x{0} new and ongoing non-prefetch connections in the past second.", instantaneousReadBandwidth.ConnectionCount));
            // The prefetch line is added only when there are prefetch connections, keeping the
            // tooltip short otherwise.
            if (instantaneousReadPrefetchBandwidth.ConnectionCount > 0)
            {
                stringBuilder.AppendLine(string.Format("x{0} new and ongoing prefetch connections in the past second.", instantaneousReadPrefetchBandwidth.ConnectionCount));
            }
            if (DownloadsThrottled == System.Windows.Visibility.Visible)
            {
                stringBuilder.AppendLine("Server is throttling downloads.");
            }
            return stringBuilder.ToString().TrimEnd('\r', '\n');
        }
    }

    public System.Windows.Visibility UploadsThrottled
    {
        get
        {
            if (Throttling.WritesThrottled)
            {
                return System.Windows.Visibility.Visible;
            }
            return System.Windows.Visibility.Collapsed;
        }
    }

    public System.Windows.Visibility DownloadsThrottled
    {
        get
        {
            if (Throttling.ReadsThrottled)
            {
                return System.Windows.Visibility.Visible;
            }
            return System.Windows.Visibility.Collapsed;
        }
    }

    public System.Windows.Visibility UploadsLimitedDueToUpdatesVisibility
    {
        get
        {
            // Collapsed while no status has arrived; Visible only once a status exists and its
            // state is anything other than Valid.
            if (_UpdateCheck.Status.HasValue && _UpdateCheck.Status.Value.GetState() != Licensing3.LicenseStates.Valid)
            {
                return System.Windows.Visibility.Visible;
            }
            return System.Windows.Visibility.Collapsed;
        }
    }

    public bool UploadsPaused
    {
        get
        {
            // Reports false when the drive is gone or has no options record, so the toggle shows
            // as not paused.
            if (!base.Store.IsInStore(base.Item))
            {
                return false;
            }
            CloudDriveOptions firstObject = base.Store.GetFirstObject<CloudDriveOptions>(base.Item);
            if (firstObject == null)
            {
                return false;
            }
            return firstObject.IoManagerWriteDisabled;
        }
        set
        {
            // Options are fetched under the lock, but the flag change and the remote call happen
            // after the lock is released, so the network call does not hold the store lock.
            CloudDriveOptions cloudDriveOptions = null;
            Store store = base.Store;
            using (var disposableContext = store.UsingLockContext())
            {
                if (!base.Store.IsInStore(base.Item))
                {
                    // Silently ignores the change when the drive or its options are missing; no
                    // notification is raised in these cases.
                    return;
                }
                _ = base.Item.Uid;
                cloudDriveOptions = base.Store.GetFirstObject<CloudDriveOptions>(base.Item);
                if (cloudDriveOptions == null)
                {
                    return;
                }
            }
            cloudDriveOptions.IoManagerWriteDisabled = value;
            try
            {
                // Sends the whole options object, with the new write-disabled flag, for this
                // drive's Uid.
                Comm1.Create().SetDiskOptions(base.Item.Uid, cloudDriveOptions);
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, ex);
                // After showing the error, raising UploadsPaused makes bindings re-read the getter
                // rather than keep the value the user just set.
                RaiseChanged("UploadsPaused");
            }
        }
    }

    /// <summary>
    /// The setter moves the PropertyChanged handler from the old instance to the new one, so only
    /// the current update-check object raises notifications here; null is accepted and leaves
    /// nothing subscribed.
    /// </summary>
    private UpdateCheckDataInfo _UpdateCheck
    {
        get
        {
            return _updateCheck;
        }
        set
        {
            if (_updateCheck != null)
            {
                _updateCheck.PropertyChanged -= _UpdateCheck_PropertyChanged;
            }
            _updateCheck = value;
            if (_updateCheck != null)
            {
                _updateCheck.PropertyChanged += _UpdateCheck_PropertyChanged;
            }
        }
    }

    static BandwidthDataInfo()
    {
        InstantaneousWindow = TimeSpan.FromSeconds(2.0);
        LongWindow = TimeSpan.FromSeconds(10.0);
        ExtendedWindow = TimeSpan.FromSeconds(30.0);
    }

    public BandwidthDataInfo(CloudDriveInfo CloudDrive)
        : base(Main.Store, CloudDrive)
    {
        RegisterChildWatchType<BandwidthInfo>();
        // Ties CloudDriveOptions changes to the UploadsPaused property name, while BandwidthInfo
        // is registered without a specific property.
        RegisterChildWatchType<CloudDriveOptions>("UploadsPaused");
        base.CoalescePropertyChanges = true;
        base.NoFilter = true;
        // Assigned through the property rather than the field so the PropertyChanged subscription
        // is attached.
        _UpdateCheck = new UpdateCheckDataInfo(base.Store);
    }

    private void _UpdateCheck_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Both names are raised together because the upload tooltip includes the license line that
        // the visibility property controls.
        RaiseChanged("UploadsLimitedDueToUpdatesVisibility", "UploadToolTip");
    }
}
