/*
 * Tells the UI whether a root task may be started, either for the whole program or for one cloud
 * drive chosen by its Uid. It counts a root task as running when any TaskStatus under the store's
 * first CloudDrivesInfo object is in the Running state. The per-drive form also watches drive
 * objects, so a drive going online or offline triggers a recheck.
 */
using System;
using System.Linq;

namespace CloudDriveUI.DataInfo
{
    public sealed class RootTasksDataInfo : CoveUtil.DataInfo.BaseDataInfo
    {

        /// <summary>
        /// Null selects the global mode; when set, it holds the drive Uid that the per-drive checks
        /// use.
        /// </summary>
        private Guid? CloudDriveUid;

        public CloudDriveComm.Info.CloudDriveInfo CloudDrive
        {
            get
            {
                if (CloudDriveUid == null)
                    return null;
                using (var C = base.Store.UsingLockContext())
                {
                    // Returns null when no drive has this Uid or when that drive is offline, which
                    // is why RootTaskRunIsEnabled can test for null alone.
                    return base.Store.GetObjects<CloudDriveComm.Info.CloudDriveInfo>(true).Where(a => a.Uid == CloudDriveUid.Value && a.IsOnline).FirstOrDefault();
                }
            }
        }

        private CoveUtil.Tasks.Concurrent.Store.TaskStatus RunningRootTaskStatus
        {
            get
            {
                using (var C = base.Store.UsingLockContext())
                {
                    var CD = base.Store.GetFirstObject<CloudDriveComm.Info.CloudDrivesInfo>();
                    if (CD == null)
                        return null;
                    // Only the first Running status is returned; statuses in any other state count
                    // as idle.
                    return Main.Store.GetObjects<CoveUtil.Tasks.Concurrent.Store.TaskStatus>(CD).Where(a => a.TaskRunState == CoveUtil.Tasks.Concurrent.Store.TaskStatus.TaskRunStates.Running).FirstOrDefault();
                }
            }
        }

        public bool RootTaskRunIsEnabled
        {
            get
            {
                using (var C = base.Store.UsingLockContext())
                {
                    // In global mode, one running root task disables the run. In per-drive mode
                    // the drive must also be online, so an offline drive gives false even when
                    // nothing is running.
                    if (CloudDriveUid == null)
                    {
                        if (RunningRootTaskStatus == null)
                            return true;
                        else
                            return false;
                    }
                    else if (CloudDrive != null && RunningRootTaskStatus == null)
                        return true;
                    return false;
                }
            }
        }

        public RootTasksDataInfo() : base(Main.Store)
        {
            RegisterWatchType<CoveUtil.Tasks.Concurrent.Store.TaskStatus>();
            CoalescePropertyChanges = true;
        }

        public RootTasksDataInfo(Guid CloudDriveUid) : base(Main.Store)
        {
            this.CloudDriveUid = CloudDriveUid;
            RegisterWatchType<CloudDriveComm.Info.CloudDriveInfo>();
            RegisterWatchType<CoveUtil.Tasks.Concurrent.Store.TaskStatus>();
            CoalescePropertyChanges = true;
        }
    }
}
