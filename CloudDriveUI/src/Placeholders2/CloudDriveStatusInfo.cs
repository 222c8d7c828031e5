/*
 * Turns one CloudDriveInfo from the application store into WPF Visibility flags and status text
 * for a drive status display. Every getter reads the item inside the store's lock context and
 * returns a collapsed or default value once the item is no longer in the store. Unsafe recovery
 * outranks mount state: while recovery is running or queued, every mount-state panel and the
 * upgrade details collapse. The constructor binds to CloudDriveUI.Main.Store and registers
 * CloudDriveInfo as a watched type.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using CoveUtil.OmniStore;
using CoveUtil.DataInfo;
using CloudDriveComm.Info;
using System.Diagnostics.CodeAnalysis;

namespace Placeholders2
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Automatically-generated code.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1508:AvoidDeadConditionalCode", Justification = "Automatically-generated code.")]
    public sealed class CloudDriveStatusInfo : BaseSpecificItemDataInfo<CloudDriveInfo>
    {
        /// <summary>
        /// Visible only while the drive is in the store and UnsafeRecovering is true; this state
        /// hides every other panel in this class.
        /// </summary>
        public Visibility UnsafeRecoveryVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    if (Item.UnsafeRecovering)
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility UnsafeRecoveryQueuedVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    // Queued shows only before recovery starts; once UnsafeRecovering is set this
                    // collapses and UnsafeRecoveryVisibility takes over, so the two are never
                    // visible together.
                    if (Item.UnsafeRecoveryQueued && !Item.UnsafeRecovering)
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }
        public Visibility InitializingVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    // Each mount-state panel (Initializing, Connecting, Upgrading, Mounting) tests
                    // a different MountState and needs both recovery flags false, so at most one
                    // of them is visible at a time.
                    if (Item.MountState == CloudDriveInfo.MountStates.Initializing && !Item.UnsafeRecovering && !Item.UnsafeRecoveryQueued)
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }
        public Visibility ConnectingVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    if (Item.MountState == CloudDriveInfo.MountStates.Connecting && !Item.UnsafeRecovering && !Item.UnsafeRecoveryQueued)
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }
        public Visibility UpgradingVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    if (Item.MountState == CloudDriveInfo.MountStates.Upgrading && !Item.UnsafeRecovering && !Item.UnsafeRecoveryQueued)
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Falls back to the plain title when the drive is out of the store, not upgrading, in
        /// recovery, or has no percentage yet.
        /// </summary>
        public String UpgradingTitle
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return "Drive is upgrading";

                    // The inner if is this if's whole body; a null UpgradingPercentDone falls
                    // through to the plain title. Example: 42.5 gives "Drive is upgrading
                    // (42.50%)", since the 0.00 format always prints two decimals.
                    if (Item.MountState == CloudDriveInfo.MountStates.Upgrading && !Item.UnsafeRecovering && !Item.UnsafeRecoveryQueued)
                        if (Item.UpgradingPercentDone != null)
                            return string.Format("Drive is upgrading ({0:0.00}%)", Item.UpgradingPercentDone.Value);

                    return "Drive is upgrading";
                }
            }
        }
        public Visibility UpgradingReasonVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    // Unlike UpgradingReason, this also needs a non-blank reason, so a reason of
                    // only whitespace keeps the panel collapsed even though UpgradingReason still
                    // returns that text.
                    if (Item.MountState == CloudDriveInfo.MountStates.Upgrading && !Item.UnsafeRecovering && !Item.UnsafeRecoveryQueued && !string.IsNullOrWhiteSpace(Item.UpgradingReason))
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }
        public String UpgradingReason
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    // Returns null, not an empty string, when the drive is out of the store or not
                    // in a plain upgrade.
                    if (!Store.IsInStore(Item))
                        return null;

                    if (Item.MountState == CloudDriveInfo.MountStates.Upgrading && !Item.UnsafeRecovering && !Item.UnsafeRecoveryQueued)
                        return Item.UpgradingReason;

                    return null;
                }
            }
        }
        public Visibility MountingVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    if (Item.MountState == CloudDriveInfo.MountStates.Mounting && !Item.UnsafeRecovering && !Item.UnsafeRecoveryQueued)
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The store comes from CloudDriveUI.Main.Store rather than a parameter, so every instance
        /// reads the same shared store and its lock.
        /// </summary>
        public CloudDriveStatusInfo(CloudDriveInfo CloudDrive)
            : base(CloudDriveUI.Main.Store, CloudDrive)
        {
            RegisterWatchType<CloudDriveInfo>();
            CoalescePropertyChanges = true;
        }
    }
}
