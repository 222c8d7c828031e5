// Stand-in for the maker's CoveUtil library (Tasks.Concurrent.Store): the store objects that
// describe tasks. A TaskInstance (a task that can be started, by name) and the TaskStatus of each
// run are children of the object the task runs on; whoever runs the task (the service) sets
// their plain properties and saves them in its store.
using System;
using System.Collections.Generic;
using System.Linq;
using CoveUtil.OmniStore;
using ObjectStore = CoveUtil.OmniStore.Store;

namespace CoveUtil.Tasks.Concurrent.Store
{
    public sealed class TaskInstance : StorableBase
    {
        public Guid TaskInstanceId { get; set; }
        public string TaskName { get; set; }
    }

    /// <summary>
    /// Holds TaskStatus's status text: C# does not let a class declare a member named like
    /// itself, so the member TaskStatus.TaskStatus is inherited from here.
    /// </summary>
    public abstract class TaskStatusBase : StorableBase
    {
        public string TaskStatus { get; set; }
    }

    public sealed class TaskStatus : TaskStatusBase
    {
        public enum TaskRunStates { Queued, Running, Completed, Failed, Canceled }

        public Guid TaskRunStatusId { get; set; }
        public string TaskName { get; set; }
        public TaskRunStates TaskRunState { get; set; }
        /// <summary>0 to 1.</summary>
        public double TaskProgress { get; set; }
        /// <summary>The task's argument or state object.</summary>
        public object TaskWorkState { get; set; }
        /// <summary>Why a Failed run failed.</summary>
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Follows the runs of one task on one object: once no status of the task is Queued or
    /// Running, the run has ended, and Completed, Failed or Canceled is raised after the state of
    /// its status (a status that is gone counts as completed). Monitoring starts with StartMonitor
    /// or WaitAsync and ends with the first of these events.
    /// </summary>
    public sealed class TaskMonitor<T> where T : class, IStorable
    {
        public delegate void CanceledEventHandler();
        public delegate void CompletedEventHandler();
        public delegate void FailedEventHandler(Exception ex);

        public event CanceledEventHandler Canceled;
        public event CompletedEventHandler Completed;
        public event FailedEventHandler Failed;

        /// <summary>Monitors that are running, kept alive until they end (the store holds its handlers weakly).</summary>
        private static readonly HashSet<object> Running = new HashSet<object>();

        private readonly ObjectStore _store;
        private readonly T _item;
        private readonly string _taskName;
        private readonly System.Threading.Tasks.TaskCompletionSource<bool> _done = new System.Threading.Tasks.TaskCompletionSource<bool>();
        private bool _started;

        public TaskMonitor(ObjectStore store, T item, string taskName)
        {
            _store = store;
            _item = item;
            _taskName = taskName;
        }

        public void StartMonitor()
        {
            lock (Running)
            {
                if (_started)
                    return;
                _started = true;
                Running.Add(this);
            }
            _store.ItemChangedWeak += Store_ItemChangedWeak;
            Check();
        }

        /// <summary>Completes when the run has ended, whatever its outcome (the events tell it).</summary>
        public System.Threading.Tasks.Task WaitAsync()
        {
            StartMonitor();
            return _done.Task;
        }

        private void Store_ItemChangedWeak(object sender, ObjectStore.ItemChangedWeakEventArgs e)
        {
            if (e.ChangeType == ObjectStore.ChangeTypes.Reset || e.NewItem is TaskStatus)
                Check();
        }

        private void Check()
        {
            TaskStatus[] statuses;
            using (_store.UsingLockContext())
                statuses = CoveUtil.Extensions.Tasks.Tasks.FindTaskStatuses(_store, _item, _taskName).ToArray();
            if (statuses.Any(s => s.TaskRunState == TaskStatus.TaskRunStates.Queued || s.TaskRunState == TaskStatus.TaskRunStates.Running))
                return;
            lock (Running)
            {
                if (!Running.Remove(this))
                    return;
            }
            _store.ItemChangedWeak -= Store_ItemChangedWeak;
            _done.TrySetResult(true);

            TaskStatus failed = statuses.FirstOrDefault(s => s.TaskRunState == TaskStatus.TaskRunStates.Failed);
            if (failed != null)
                Failed?.Invoke(new Exception(failed.ErrorMessage ?? "The task \"" + _taskName + "\" failed."));
            else if (statuses.Any(s => s.TaskRunState == TaskStatus.TaskRunStates.Canceled))
                Canceled?.Invoke();
            else
                Completed?.Invoke();
        }
    }
}
