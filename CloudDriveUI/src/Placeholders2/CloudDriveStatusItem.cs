/*
 * View model for one cloud drive's status panel. It exposes Visibility flags and a message that
 * depend on the drive's mount state and unmountable reason, and it forwards user actions to the
 * wrapped CloudDriveDataInfo. Item and Store come from the BaseSpecificItemDataInfo base. Every
 * getter takes the store's lock context and first checks that the item is still in the store,
 * returning Collapsed or null if it is not. A DriveStatusDataInfo made in the constructor is
 * watched, and any change to its properties is forwarded to RaiseChangedAll.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveUI;
using Main = CloudDriveUI.Main;
using CloudDriveUI.DataInfo;
using CoveUtil;
using CoveUtil.DataInfo;
using CoveUtil.OmniStore;
using CoveUtil.Extensions;

namespace Placeholders2
{
    public sealed class CloudDriveStatusItem : BaseSpecificItemDataInfo<CloudDriveInfo>
    {

        private DriveStatusDataInfo m_DriveStatus;

        private CloudDriveDataInfo m_CloudDrive;

        private DriveStatusDataInfo DriveStatusValue
        {
            get
            {
                return m_DriveStatus;
            }
            // Synchronized locks on this instance, so two assignments cannot interleave their
            // unsubscribe and subscribe steps.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A new delegate is built on each call, but delegates compare equal when they
                // share the same target and method, so the -= below still removes the handler that
                // an earlier assignment added.
                var ev = new PropertyChangedEventHandler(DriveStatus_PropertyChanged);

                if (m_DriveStatus != null)
                    m_DriveStatus.PropertyChanged -= ev;

                m_DriveStatus = value;

                if (m_DriveStatus != null)
                    m_DriveStatus.PropertyChanged += ev;
            }
        }

        public DriveStatusDataInfo DriveStatus
        {
            get
            {
                return DriveStatusValue;
            }
        }

        private void DriveStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseChangedAll();
        }

        public Visibility UnmountableVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    // Shown for every not-mounted reason except the two encryption-key reasons,
                    // which NeedsEncryptionKeyVisibility covers instead, so exactly one of the two
                    // is Visible for a not-mounted item.
                    if ((Item.MountState == CloudDriveInfo.MountStates.NotMounted) && (Item.UnmountableReason != CloudDriveInfo.UnmountableReasons.WrongEncryptionKey) && (Item.UnmountableReason != CloudDriveInfo.UnmountableReasons.NeedsEncryptionKey))
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }

        public string UnmountableText
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return null;

                    // Unlike the Visibility getters, this getter does not check MountState, so it
                    // returns a message for whatever reason the item holds.
                    switch (Item.UnmountableReason)
                    {
                        case CloudDriveInfo.UnmountableReasons.ProviderNotFound:
                            {
                                return "The cloud storage provider that this drive uses is not known to this version of StableBit CloudDrive.";
                            }

                        case CloudDriveInfo.UnmountableReasons.CorruptMetadata:
                            {
                                return "The local metadata for this drive is corrupt.";
                            }

                        case CloudDriveInfo.UnmountableReasons.CommError:
                            {
                                if (string.IsNullOrWhiteSpace(Item.UnmountableError))
                                    return "There was an error communicating with the storage provider.";
                                return "There was an error communicating with the storage provider. " + (Item.UnmountableError).TrimNonPrintableAscii();
                            }

                        case CloudDriveInfo.UnmountableReasons.Unauthorized:
                            {
                                // The null-conditional and the "?" fallback cover a missing
                                // provider, so the message still formats.
                                var provider = m_CloudDrive?.Provider;
                                return string.Format("Drive {0} is not authorized with {1}.", Item.GetName(Main.Store), provider != null ? provider.Name : "?");
                            }

                        case CloudDriveInfo.UnmountableReasons.ForceUnmounted:
                            {
                                return "The drive was forced to unmount because it couldn't read data from the provider.";
                            }

                        // Any reason not listed above, including the encryption-key reasons and
                        // NeedsRetry, gets this generic text.
                        default:
                            {
                                return "There was an error mounting this cloud drive.";
                            }
                    }
                }
            }
        }

        public Visibility NeedsEncryptionKeyVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    if ((Item.MountState == CloudDriveInfo.MountStates.NotMounted) && ((Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.WrongEncryptionKey) || (Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.NeedsEncryptionKey)))
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility RetryMountVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    // Retry and reauthorize use exactly the same condition, so these two flags
                    // always change together.
                    if ((Item.MountState == CloudDriveInfo.MountStates.NotMounted) && ((Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.Unauthorized) || (Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.CommError) || (Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.ForceUnmounted)))
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility ReauthorizeMountVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;

                    if ((Item.MountState == CloudDriveInfo.MountStates.NotMounted) && ((Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.Unauthorized) || (Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.CommError) || (Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.ForceUnmounted)))
                        return Visibility.Visible;

                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility AutoRetryMountVisibility
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;
                    // A missing Options object, or an AutoRetryMount that is not true, keeps this
                    // flag Collapsed.
                    var options = Store.GetFirstObject<Options>(false);
                    if (options != null)
                    {
                        if (options.AutoRetryMount == true)
                        {
                            if (Item.IsOnline)
                            {
                                // Compared with the manual retry flag, this adds NeedsRetry and
                                // also requires the drive to be online, so an offline drive shows
                                // the manual retry flag but not this one.
                                if ((Item.MountState == CloudDriveInfo.MountStates.NotMounted) && ((Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.ForceUnmounted) || (Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.NeedsRetry) || (Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.CommError) || (Item.UnmountableReason == CloudDriveInfo.UnmountableReasons.Unauthorized)))
                                    return Visibility.Visible;
                            }

                            return Visibility.Collapsed;
                        }
                    }

                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// CloudDrive.Item is read in the base call, so a null CloudDrive fails before any field is
        /// set.
        /// </summary>
        public CloudDriveStatusItem(CloudDriveDataInfo CloudDrive) : base(Main.Store, CloudDrive.Item)
        {

            RegisterWatchType<CloudDriveInfo>();
            // Options is registered with only the name of AutoRetryMountVisibility, the only
            // getter here that reads Options.
            RegisterWatchType<Options>(nameof(AutoRetryMountVisibility));

            CoalescePropertyChanges = true;
            m_CloudDrive = CloudDrive;

            // Assigning through DriveStatusValue, not the field, subscribes
            // DriveStatus_PropertyChanged to the new status object.
            DriveStatusValue = new DriveStatusDataInfo(CloudDrive.Item);
        }

        /// <summary>
        /// These action methods only pass the call on to the wrapped CloudDriveDataInfo.
        /// </summary>
        public void Unmount()
        {
            m_CloudDrive.Unmount();
        }

        public void Destroy()
        {
            m_CloudDrive.Destroy();
        }

        public void PromptUnlock()
        {
            m_CloudDrive.PromptUnlock();
        }

        public void RetryMount()
        {
            m_CloudDrive.RetryMount();
        }

        public void ReauthorizeMount()
        {
            m_CloudDrive.ReauthorizeMount();
        }
    }
}
