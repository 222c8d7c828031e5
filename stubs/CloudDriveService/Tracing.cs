// Stand-in for the cloud drive service (a host): its tracing areas and the level each one logs at.
// Lines go to System.Diagnostics.Trace and, while the options have service tracing on, to the
// TraceInfo in the service's store, which the UI's service log shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CloudDriveComm;
using CloudDriveComm.Info;
using CoveUtil.OmniStore;

namespace CloudDriveServiceStandIn
{
    public sealed class Tracing
    {
        /// <summary>Changes that clients make to the store.</summary>
        public const string StoreArea = "Store";
        /// <summary>Task runs.</summary>
        public const string TasksArea = "Tasks";
        /// <summary>How many of the latest lines the store's TraceInfo keeps.</summary>
        public const int LinesKept = 1000;

        private readonly Store _store;
        private long _lastLineId;

        private readonly Dictionary<string, TracingLevels> _levels = new Dictionary<string, TracingLevels>
        {
            { StoreArea, TracingLevels.Warning },
            { TasksArea, TracingLevels.Warning },
        };

        /// <summary>Keeps the TraceInfo of the store in line with the store's Options.ServiceTracing.</summary>
        public Tracing(Store store)
        {
            _store = store;
            _store.ItemChangedWeak += Store_ItemChangedWeak;
        }

        private void Store_ItemChangedWeak(object sender, Store.ItemChangedWeakEventArgs e)
        {
            var options = e.NewItem as Options;
            if (options == null || e.ChangeType == Store.ChangeTypes.Removed)
                return;
            var trace = _store.GetFirstObject<TraceInfo>();
            if (options.ServiceTracing && trace == null)
                _store.Add(new TraceInfo { Lines = new TraceInfo.TraceLine[0] });
            else if (!options.ServiceTracing && trace != null)
                _store.Delete(_store.GetObjectId(trace));
        }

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
            if (level > areaLevel)
                return;
            Trace.WriteLine(text, area);
            using (_store.UsingLockContext())
            {
                var trace = _store.GetFirstObject<TraceInfo>();
                if (trace == null)
                    return;
                var line = new TraceInfo.TraceLine { Id = ++_lastLineId, Timestamp = _store.Timestamp, Text = area + ": " + text };
                trace.Lines = trace.Lines.Skip(trace.Lines.Length + 1 - LinesKept).Concat(new[] { line }).ToArray();
                _store.Save(trace);
            }
        }
    }
}
