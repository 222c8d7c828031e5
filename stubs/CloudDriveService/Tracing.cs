// Stand-in for the cloud drive service (a host): its tracing areas and the level each one logs at.
// Lines go to System.Diagnostics.Trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CloudDriveComm;

namespace CloudDriveServiceStandIn
{
    public sealed class Tracing
    {
        /// <summary>Changes that clients make to the store.</summary>
        public const string StoreArea = "Store";
        /// <summary>Task runs.</summary>
        public const string TasksArea = "Tasks";

        private readonly Dictionary<string, TracingLevels> _levels = new Dictionary<string, TracingLevels>
        {
            { StoreArea, TracingLevels.Warning },
            { TasksArea, TracingLevels.Warning },
        };

        public IList<KeyValuePair<string, TracingLevels>> GetAreas()
        {
            lock (_levels)
                return _levels.ToList();
        }

        /// <summary>Sets the level of each area given; an area the service does not have is refused.</summary>
        public void SetAreas(IList<KeyValuePair<string, TracingLevels>> areas)
        {
            lock (_levels)
            {
                var unknown = areas.FirstOrDefault(a => !_levels.ContainsKey(a.Key));
                if (unknown.Key != null)
                    throw new ArgumentException("The service has no tracing area \"" + unknown.Key + "\".");
                foreach (var area in areas)
                    _levels[area.Key] = area.Value;
            }
        }

        /// <summary>Traces the line when the area logs at this level or a more detailed one.</summary>
        public void Write(string area, TracingLevels level, string text)
        {
            TracingLevels areaLevel;
            lock (_levels)
                areaLevel = _levels[area];
            if (level <= areaLevel)
                Trace.WriteLine(text, area);
        }
    }
}
