/*
 * Exposes, for one cloud drive chosen by Uid, the drive record and whether a new task may be
 * started on it, reading the shared store under its lock. CloudDrive looks up the drive,
 * RunningTaskStatus finds a running task held under that drive, and TaskRunIsEnabled combines the
 * two. Watching both drive and task status types lets bindings refresh when either changes.
 */
using CloudDriveComm.Info;
using System;
using System.Linq;

namespace CloudDriveUI.DataInfo
{
    public sealed class CloudDriveTasksDataInfo : CoveUtil.DataInfo.BaseDataInfo
    {
        System.Guid CloudDriveUid;

        public CloudDriveInfo CloudDrive
        {
            get
            {
                // Yields null when the drive is unknown or offline, so callers treat an offline
                // drive exactly like a missing one.
                using (Store.UsingLockContext())
                    return Store.GetObjects<CloudDriveInfo>(true)
                        .Where(a => a.Uid == CloudDriveUid && a.IsOnline)
                        .FirstOrDefault();
            }
        }

        private CoveUtil.Tasks.Concurrent.Store.TaskStatus RunningTaskStatus
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    var cloudDrive = CloudDrive;
                    return cloudDrive == null ? null : Main.Store.GetObjects<CoveUtil.Tasks.Concurrent.Store.TaskStatus>(cloudDrive)
                        .Where(taskStatus => (taskStatus.TaskRunState == CoveUtil.Tasks.Concurrent.Store.TaskStatus.TaskRunStates.Running))
                        .FirstOrDefault();
                }
            }
        }

        public bool TaskRunIsEnabled
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    // A run is allowed only for an online drive with no running task, or whose
                    // running task is PinDiskMetadata or Cleanup; any other running task blocks
                    // it.
                    if ((CloudDrive == null)
                        || ((RunningTaskStatus != null)
                            && RunningTaskStatus.TaskName != "PinDiskMetadata"
                            && RunningTaskStatus.TaskName != "Cleanup"))
                        return false;
                    return true;
                }
            }
        }

        public CloudDriveTasksDataInfo(Guid CloudDriveUid)
            : base(Main.Store)
        {
            this.CloudDriveUid = CloudDriveUid;

            RegisterWatchType<CloudDriveInfo>();
            RegisterWatchType<CoveUtil.Tasks.Concurrent.Store.TaskStatus>();
            CoalescePropertyChanges = true;
        }
    }
}
