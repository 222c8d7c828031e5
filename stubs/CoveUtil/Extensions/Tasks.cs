// Stand-in for the maker's CoveUtil library (Extensions.Tasks): finds the task objects that are
// children of the object a task runs on.
using System.Collections.Generic;
using System.Linq;
using CoveUtil.OmniStore;
using CoveUtil.Tasks.Concurrent.Store;

namespace CoveUtil.Extensions.Tasks
{
    public static class Tasks
    {
        /// <summary>The task of this name that can be started on the object, or null.</summary>
        public static TaskInstance FindTaskInstance(Store store, IStorable item, string taskName)
        {
            return store.GetObjects<TaskInstance>(item).FirstOrDefault(t => t.TaskName == taskName);
        }

        /// <summary>The statuses of the runs of the task of this name on the object.</summary>
        public static IEnumerable<TaskStatus> FindTaskStatuses(Store store, IStorable item, string taskName)
        {
            return store.GetObjects<TaskStatus>(item).Where(s => s.TaskName == taskName).ToList();
        }
    }
}
