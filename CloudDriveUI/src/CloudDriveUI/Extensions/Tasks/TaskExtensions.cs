/*
 * Helpers that start, queue, cancel and reprioritize tasks on store objects through Comm1, each
 * refreshing the store with Main.UpdateStore(true) after a successful call. Objects are turned
 * into Guid ids under the store lock. A TaskTarget carries those ids into WaitForCompletion, which
 * starts the task by id and then awaits a TaskMonitor. Failures of the Comm calls are shown in an
 * error dialog and returned as false. StartTaskByUid instead throws when an object is no longer in
 * the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CloudDriveComm;
using CloudDriveDialogs;
using CloudDriveUI.My.Resources;
using CoveUtil;
using CoveUtil.OmniStore;
using CoveUtil.Tasks.Concurrent.Store;

namespace CloudDriveUI.Extensions.Tasks
{
    internal static class TaskExtensions
    {
        public static bool StartTask(this IStorable Info, Store Store, string TaskName, object TaskArgument, bool StartNow, params IStorable[] DependsOnObjects)
        {
            TaskInstance Instance = CoveUtil.Extensions.Tasks.Tasks.FindTaskInstance(Store, Info, TaskName);
            // A dependency not in the store is passed as Guid.Empty rather than causing a failure.
            // Each lookup takes the lock separately.
            Guid[] DependsOnObjUids = DependsOnObjects.Select(Obj => GetObjectIdOrEmpty(Store, Obj)).ToArray();
            try
            {
                Comm1.Create().StartTask(Instance.TaskInstanceId, TaskArgument, DependsOnObjUids, StartNow);
                Main.UpdateStore(true);
                return true;
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.DataInfo_CantStartTask, ex);
                return false;
            }
        }

        private static Guid GetObjectIdOrEmpty(Store Store, IStorable Obj)
        {
            // Taking the lock makes IsInStore and GetObjectId see the same store state.
            using (DisposableContext StoreLockContext = Store.UsingLockContext(new Guid?(), new TimeSpan?()))
            {
                if (Store.IsInStore(Obj))
                {
                    return Store.GetObjectId(Obj);
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Unlike StartTask, a missing status object or dependency throws here instead of showing
        /// a dialog and returning false. Only the Comm call is guarded.
        /// </summary>
        public static bool StartTaskByUid(Store Store, Guid StatusObjUid, string TaskName, object TaskArgument, bool StartNow, params Guid[] DependsOnObjUids)
        {
            IStorable StatusObj = Store.GetObjectById(StatusObjUid);
            if (StatusObj == null)
            {
                throw new Exception("Cannot start task \"" + TaskName + "\", object no longer in store.");
            }
            TaskInstance Instance = CoveUtil.Extensions.Tasks.Tasks.FindTaskInstance(Store, StatusObj, TaskName);

            // Every dependency is checked before any Comm call, so a missing one throws before the
            // task is started.
            foreach (Guid DependsOnObjUid in DependsOnObjUids)
            {
                if (Store.GetObjectById(DependsOnObjUid) == null)
                {
                    throw new Exception("Cannot start task \"" + TaskName + "\", status object no longer in store.");
                }
            }

            try
            {
                Comm1.Create().StartTask(Instance.TaskInstanceId, TaskArgument, DependsOnObjUids, StartNow);
                Main.UpdateStore(true);
                return true;
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.DataInfo_CantStartTask, ex);
                return false;
            }
        }

        /// <summary>
        /// All ids are read under one lock. Unlike GetObjectIdOrEmpty, this does not check that
        /// each dependency is in the store first.
        /// </summary>
        public static TaskTarget<T0> CreateTaskTarget<T0>(this T0 Info, Store Store, params IStorable[] Dependencies) where T0 : class, IStorable
        {
            //Need the guid for the info and dependencies.
            using (DisposableContext StoreLockContext = Store.UsingLockContext(new Guid?(), new TimeSpan?()))
            {
                Guid TaskParentUid = Store.GetObjectId(Info);
                List<Guid> TaskStatusParentUids = new List<Guid>();
                foreach (IStorable Item in Dependencies)
                {
                    TaskStatusParentUids.Add(Store.GetObjectId(Item));
                }

                return new TaskTarget<T0>(TaskParentUid, TaskStatusParentUids.ToArray());
            }
        }

        /// <summary>
        /// Holds only Guid ids, so it stays usable after the lock is released; objects are looked
        /// up again by id when needed.
        /// </summary>
        public sealed class TaskTarget<T0> where T0 : class, IStorable
        {
            private Guid _TaskParentStorableUid;
            private Guid[] _TaskStatusParentStorableUids;

            public Guid TaskParentStorableUid
            {
                get
                {
                    return _TaskParentStorableUid;
                }
            }

            public Guid[] TaskStatusParentStorableUids
            {
                get
                {
                    return _TaskStatusParentStorableUids;
                }
            }

            public TaskTarget(Guid TaskParentStorableUid, Guid[] TaskStatusParentStorableUids)
            {
                _TaskParentStorableUid = TaskParentStorableUid;
                _TaskStatusParentStorableUids = TaskStatusParentStorableUids;
            }

            /// <summary>
            /// Starts the task on this target and waits for it, showing no progress.
            /// </summary>
            public System.Threading.Tasks.Task<bool> RunTaskWithoutProgress(Store Store, string TaskName, object TaskArgument)
            {
                // Passes StartNow as false.
                return WaitForCompletion<T0>(null, Store, TaskName, TaskArgument, false, this);
            }
        }

        /// <summary>
        /// Queues the task on the target and waits until it has run.
        /// </summary>
        public static System.Threading.Tasks.Task<bool> EnqueueTaskAsync<T0>(TaskTarget<T0> TaskObjects, Store Store, string TaskName, object TaskArgument, bool StartNow) where T0 : class, IStorable
        {
            // The only wrapper that passes StartNow through; RunTaskAsync always passes false.
            return WaitForCompletion<T0>(null, Store, TaskName, TaskArgument, StartNow, TaskObjects);
        }

        /// <summary>
        /// Starts the task on the target and waits for its outcome.
        /// </summary>
        public static System.Threading.Tasks.Task<bool> RunTaskAsync<T0>(TaskTarget<T0> TaskObjects, Store Store, string TaskName, object TaskArgument) where T0 : class, IStorable
        {
            return WaitForCompletion<T0>(null, Store, TaskName, TaskArgument, false, TaskObjects);
        }

        public static async System.Threading.Tasks.Task<bool> WaitForCompletion<T0>(T0 Info, Store Store, string TaskName, object TaskArgument, bool StartNow, TaskTarget<T0> TaskObjects) where T0 : class, IStorable
        {
            // False means the Comm call failed and a dialog was already shown. A missing object
            // throws instead, and because the method is async, the exception surfaces through the
            // returned Task.
            if (!StartTaskByUid(Store, TaskObjects.TaskParentStorableUid, TaskName, TaskArgument, StartNow, TaskObjects.TaskStatusParentStorableUids))
            {
                return false;
            }

            // The parent is looked up again by id after the start and cast to T0 for the monitor.
            TaskMonitor<T0> MonitorTask = new TaskMonitor<T0>(Store, (T0)Store.GetObjectById(TaskObjects.TaskParentStorableUid), TaskName);
            // Returns true once the wait ends; nothing here reads how the task finished.
            await MonitorTask.WaitAsync();
            return true;
        }

        public static bool CancelTasks(IStorable Info, Store Store, string TaskName)
        {
            IEnumerable<TaskStatus> TaskStatuses = CoveUtil.Extensions.Tasks.Tasks.FindTaskStatuses(Store, Info, TaskName);
            // Only queued or running runs are cancelled. The filter runs lazily inside the try
            // below, so errors raised while enumerating also reach the dialog.
            TaskStatuses = TaskStatuses.Where(Status => Status.TaskRunState == TaskStatus.TaskRunStates.Queued || Status.TaskRunState == TaskStatus.TaskRunStates.Running);

            try
            {
                Comm1 Comm = Comm1.Create();
                foreach (TaskStatus Status in TaskStatuses)
                {
                    // A failure stops the loop: earlier cancellations stay in effect and the store
                    // is not refreshed.
                    Comm.CancelTask(Status.TaskRunStatusId);
                }
                Main.UpdateStore(true);
                return true;
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.DataInfo_CantCancelTask, ex);
                return false;
            }
        }

        public static bool SetTaskPriority(IStorable Info, Store Store, string TaskName, bool Increase)
        {
            IEnumerable<TaskStatus> TaskStatuses = CoveUtil.Extensions.Tasks.Tasks.FindTaskStatuses(Store, Info, TaskName);
            // Only queued runs can change priority.
            TaskStatuses = TaskStatuses.Where(Status => Status.TaskRunState == TaskStatus.TaskRunStates.Queued);

            try
            {
                Comm1 Comm = Comm1.Create();
                foreach (TaskStatus Status in TaskStatuses)
                {
                    Comm.ChangeTaskPriority(Status.TaskRunStatusId, Increase);
                }
                Main.UpdateStore(true);
                return true;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.DataInfo_CantSetTaskPriority, ex);
                return false;
            }
        }
    }
}
