// Stand-in for the cloud drive service (a host): runs the tasks clients start. A task that can be
// started is a TaskInstance child of the object it runs on; a run shows as a TaskStatus child of
// that object and of each object it depends on, runs on its own thread, and ends by changing the
// store (TaskActions) and, unless it was canceled, leaving a TaskEndedInfo notice.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CloudDriveComm;
using CloudDriveComm.Info.UserFeedback;
using CoveUtil.OmniStore;
using CoveUtil.Tasks.Concurrent.Store;
using TaskStatus = CoveUtil.Tasks.Concurrent.Store.TaskStatus;

namespace CloudDriveServiceStandIn
{
    public sealed class TaskRunner
    {
        private sealed class Run
        {
            public Guid Id;
            public string TaskName;
            public IStorable Owner;
            public object State;
            public readonly List<TaskStatus> Statuses = new List<TaskStatus>();
            public readonly CancellationTokenSource Cancel = new CancellationTokenSource();
        }

        private readonly Service _service;
        private readonly TaskActions _actions;
        private readonly Dictionary<Guid, Run> _running = new Dictionary<Guid, Run>();

        internal TaskRunner(Service service)
        {
            _service = service;
            _actions = new TaskActions(service);
        }

        /// <summary>How long a run works before it applies its result; its status shows Running meanwhile.</summary>
        public TimeSpan RunTime { get; set; } = TimeSpan.FromMilliseconds(500);

        private Store Store
        {
            get { return _service.Store; }
        }

        internal void AddTaskInstances(IStorable owner, IEnumerable<string> taskNames)
        {
            foreach (string taskName in taskNames)
                Store.Add(new TaskInstance { TaskInstanceId = Guid.NewGuid(), TaskName = taskName }, owner);
        }

        /// <summary>
        /// Starts the task with this instance id. Refused while a task other than a background one
        /// runs on the task's object or on one it depends on.
        /// </summary>
        public void StartTask(Guid taskInstanceId, object taskState, Guid[] dependsOnObjectIds)
        {
            var run = new Run { Id = Guid.NewGuid(), State = taskState };
            using (Store.UsingLockContext())
            {
                var instance = Store.GetObjects<TaskInstance>().FirstOrDefault(t => t.TaskInstanceId == taskInstanceId)
                    ?? throw new KeyNotFoundException("No task with this id is in the store.");
                run.TaskName = instance.TaskName;
                run.Owner = Store.GetParent(instance);

                var objects = new List<IStorable> { run.Owner };
                foreach (Guid id in dependsOnObjectIds)
                {
                    var item = id == Guid.Empty ? null : Store.GetObjectById(id);
                    if (item != null && !objects.Contains(item))
                        objects.Add(item);
                }

                var busy = objects.SelectMany(o => Store.GetObjects<TaskStatus>(o))
                    .FirstOrDefault(s => IsActive(s) && (s.TaskName == run.TaskName || !TaskActions.BackgroundTaskNames.Contains(s.TaskName)));
                if (busy != null)
                    throw new InvalidOperationException(string.Format("The task \"{0}\" can't start while the task \"{1}\" is running.", run.TaskName, busy.TaskName));

                foreach (var item in objects)
                {
                    // The statuses of this task's earlier runs make way for the new one.
                    foreach (var old in Store.GetObjects<TaskStatus>(item).Where(s => s.TaskName == run.TaskName && !IsActive(s)).ToList())
                        Store.Delete(Store.GetObjectId(old));
                    var status = new TaskStatus { TaskRunStatusId = run.Id, TaskName = run.TaskName, TaskRunState = TaskStatus.TaskRunStates.Running, TaskWorkState = taskState };
                    Store.Add(status, item);
                    run.Statuses.Add(status);
                }
                lock (_running)
                    _running.Add(run.Id, run);
            }
            _service.Tracing.Write(Tracing.TasksArea, TracingLevels.Information, "Started " + run.TaskName + " " + run.Id);
            new Thread(() => Execute(run)) { IsBackground = true, Name = "Task " + run.TaskName }.Start();
        }

        /// <summary>Cancels the run with this id if it is still running.</summary>
        public void CancelTask(Guid taskRunStatusId)
        {
            lock (_running)
            {
                Run run;
                if (!_running.TryGetValue(taskRunStatusId, out run))
                    throw new KeyNotFoundException("No task run with this id is running.");
                run.Cancel.Cancel();
            }
        }

        /// <summary>Runs start as soon as they are started, so none ever waits in a queue to be moved.</summary>
        public void ChangeTaskPriority(Guid taskRunStatusId, bool increase)
        {
            throw new KeyNotFoundException("No queued task run has this id.");
        }

        private static bool IsActive(TaskStatus status)
        {
            return status.TaskRunState == TaskStatus.TaskRunStates.Queued || status.TaskRunState == TaskStatus.TaskRunStates.Running;
        }

        private void Execute(Run run)
        {
            bool canceled = run.Cancel.Token.WaitHandle.WaitOne(RunTime);
            string error = null;
            TaskStatus.TaskRunStates end;
            using (Store.UsingLockContext())
            {
                if (!canceled)
                {
                    try
                    {
                        _actions.Run(run.TaskName, run.Owner, run.State);
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                }

                end = canceled ? TaskStatus.TaskRunStates.Canceled : error == null ? TaskStatus.TaskRunStates.Completed : TaskStatus.TaskRunStates.Failed;
                foreach (var status in run.Statuses.Where(Store.IsInStore))
                {
                    status.TaskRunState = end;
                    status.ErrorMessage = error;
                    if (end == TaskStatus.TaskRunStates.Completed)
                        status.TaskProgress = 1;
                    Store.Save(status);
                }
                if (!canceled && (error != null || !TaskActions.QuietTaskNames.Contains(run.TaskName)))
                    Store.Add(new TaskEndedInfo { Timestamp = DateTime.UtcNow, TaskName = run.TaskName, TaskState = run.State, WasError = error != null, TaskErrorMessage = error });
            }
            lock (_running)
                _running.Remove(run.Id);
            _service.Tracing.Write(Tracing.TasksArea, error == null ? TracingLevels.Information : TracingLevels.Error, run.TaskName + " " + run.Id + " " + end + (error == null ? "" : ": " + error));
        }
    }
}
