/*
 * Turns user-feedback records in the shared store into a sorted list of notification items for a
 * feedback list, and lets the UI dismiss them. The constructor registers each watched record type
 * and turns on coalesced property change notices. The FeedbackItems getter works under the store's
 * lock context. It deletes every watched object that the converter can no longer turn into an
 * item, then returns the rest ordered by severity and time. The dismiss methods delete records by
 * the Guid held in each item's Tag, then call Main.UpdateStore(true), and show an error dialog if
 * anything fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CloudDriveComm.Info.UserFeedback;
using Comm1 = CloudDriveComm.Comm1;
using CloudDriveUI;
using CoveUtil.OmniStore;
using CloudDriveUI.My.Resources;
using CloudDriveUI.UI.Model;
using CloudDriveDialogs;
using UserFeedbackNotifications;

namespace CloudDriveUI.DataInfo.UserFeedback
{
    sealed class UserFeedbackDataInfo : CoveUtil.DataInfo.BaseItemsDataInfo<TaskEndedInfo>
    {

        #region Watched types

        /// <summary>
        /// FeedbackItems queries only the types in this array, so it should match the types
        /// registered in the constructor; a type registered but missing here is never shown or
        /// cleaned up.
        /// </summary>
        Type[] m_WatchedTypes = {
            typeof(TaskEndedInfo),
            typeof(UnsafeStartInfo),
            typeof(NotAuthorizedInfo),
            typeof(NeedsCleanupInfo),
            typeof(IoErrorInfo),
            typeof(IoRecoveryInfo),
            typeof(LocalCloudPartDeleteErrorInfo),
            typeof(DriveUnmountableInfo),
            typeof(UpdateAvailableInfo),
            typeof(RemoteControlInfo)
        };

        #endregion

        #region Converter

        /// <summary>
        /// A null result from Convert is what marks a record as stale in FeedbackItems.
        /// </summary>
        FeedbackNotificationConverter m_converter = new FeedbackNotificationConverter();

        #endregion

        #region Constructor

        public UserFeedbackDataInfo()
            : base(Main.Store)
        {
            // register watch types
            RegisterWatchType<TaskEndedInfo>();
            RegisterWatchType<UnsafeStartInfo>();
            RegisterWatchType<NotAuthorizedInfo>();
            RegisterWatchType<NeedsCleanupInfo>();
            RegisterWatchType<IoErrorInfo>();
            RegisterWatchType<IoRecoveryInfo>();
            RegisterWatchType<LocalCloudPartDeleteErrorInfo>();
            RegisterWatchType<DriveUnmountableInfo>();
            RegisterWatchType<UpdateAvailableInfo>();
            RegisterWatchType<RemoteControlInfo>();

            // no additional filters for the properties
            RegisterNoFilter(nameof(FeedbackItems));

            // Coalesce property changes
            CoalescePropertyChanges = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets an enumeration of items to be displayed in the feedback list
        /// </summary>
        public IEnumerable<NotificationItem> FeedbackItems
        {
            get
            {
                NotificationItem[] items;
                // Both query passes and the stale cleanup run inside the same lock context.
                using (Store.UsingLockContext())
                {
                    // Collect all objects for the watched types that can no longer be displayed
                    var staleItems = (from t in m_WatchedTypes
                             from o in Store.GetObjects(t, false)
                             select new { FT = t, FeedbackItem = o, UserFeedback = o as UserFeedbackInfo })
                            .Where(x => x.UserFeedback != null)
                            .Select(x => new
                            {
                                x.FT,
                                x.FeedbackItem,
                                x.UserFeedback,
                                NItem = m_converter.Convert(x.UserFeedback)
                            })
                            .Where(x => x.NItem == null)
                            .ToArray();

                    #region Auto-cleanup for old user feedback items
                    // If a delete throws, the exception is swallowed and any remaining stale
                    // objects stay in the store, but the second pass below still leaves them out
                    // because it drops null conversions.
                    if (staleItems.Any())
                    {
                        var comm = Comm1.Create();
                        try
                        {
                            foreach (var item in staleItems)
                            {
                                comm.DeleteObject(Store.GetObjectId(item.FeedbackItem));
                            }
                            // Called once after all stale deletions rather than once per object.
                            Main.UpdateStore(true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    #endregion

                    // Collect all objects for the watched types
                    items = (from t in m_WatchedTypes
                             from o in Store.GetObjects(t, false)
                             select new { FT = t, FeedbackItem = o, UserFeedback = o as UserFeedbackInfo })
                            .Where(x => x.UserFeedback != null)
                            .Select(x => new
                            {
                                x.FT,
                                x.UserFeedback,
                                NItem = m_converter.Convert(x.UserFeedback)
                            })
                            .Where(x => x.NItem != null)
                            .Select(x => x.NItem)
                            .OrderByDescending(x => x.Severity)
                            .ThenByDescending(x => x.TimeStamp)
                            .ToArray();
                }
                // Items come out ordered by Severity descending, then TimeStamp descending, so two
                // items of equal severity list the one with the larger TimeStamp first.
                return items;
            }
        }

        #endregion

        #region methods

        public void DismissItem(NotificationItem item)
        {
            // The Tag must hold a boxed Guid; this cast runs before the try, so a wrong Tag throws
            // to the caller instead of showing the dialog.
            Guid userFeedbackGuid = (Guid)item.Tag;

            try
            {
                // Remove
                Comm1.Create().DeleteObject(userFeedbackGuid);
                Main.UpdateStore(true);

                // CanDismiss is cleared only after the delete and the store update have both
                // returned without error.
                item.CanDismiss = false;
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.UserFeedback_ErrorDismissing, ex);
            }
        }

        public void DismissItems(IEnumerable<NotificationItem> items)
        {
            try
            {
                // Holds only the most recent failure; earlier ones are overwritten, and the loop
                // goes on so one failed delete does not stop the others.
                Exception x = null;
                var comm = Comm1.Create();

                foreach (var item in items)
                {
                    // This cast sits inside the outer try only, so a Tag that is not a Guid ends
                    // the loop and skips UpdateStore.
                    Guid userFeedbackGuid = (Guid)item.Tag;

                    try
                    {
                        // Remove
                        comm.DeleteObject(userFeedbackGuid);

                        item.CanDismiss = false;
                    }
                    catch (Exception ex)
                    {
                        x = ex;
                    }
                }

                // Runs after the loop even when some deletes failed, so the successful deletions
                // are still picked up.
                Main.UpdateStore(true);

                if (x != null)
                {
                    // Rethrowing sends the last failure to the outer catch, so one error dialog is
                    // shown for the whole batch.
                    throw x;
                }
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.UserFeedback_ErrorDismissing, ex);
            }
        }

        #endregion
    }
}
