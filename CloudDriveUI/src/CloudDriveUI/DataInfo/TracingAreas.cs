/*
 * Builds the top-level list of tracing areas. On the first read of Areas it asks the service
 * through Comm1 for all areas, wraps each key in a TracingArea and caches the list for later
 * reads. Each read returns the areas sorted by their display Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CloudDriveComm;
using CoveUtil;
using CloudDriveUI.My.Resources;

namespace CloudDriveUI.DataInfo
{
    internal sealed class TracingAreas : INotifyPropertyChanged
    {

        public TracingAreas()
        {
        }

        private List<TracingArea> m_Logs;

        public IEnumerable<TracingArea> Areas
        {
            get
            {
                if (m_Logs == null)
                {
                    try
                    {
                        var areas = Comm1.Create().GetTracingAreas().ToList();
                        m_Logs = new List<TracingArea>();
                        // Only the key is kept here; each TracingArea later fetches its own
                        // current level.
                        foreach (var area in areas)
                            m_Logs.Add(new TracingArea(area.Key));
                    }
                    catch (Exception ex)
                    {
                        // On failure m_Logs stays null, so an empty list is shown after the error
                        // dialog and the load is tried again on the next access.
                        CloudDriveDialogs.MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, ex);
                    }
                }
                // Sorting reads Name on every area, which loads that area's LogLevels and makes
                // one more GetTracingAreas call per area, and a failure there shows its own
                // dialog. OrderBy is deferred, so the sort runs again each time the result is
                // enumerated, though each area loads its levels only once.
                return (m_Logs ?? new List<TracingArea>()).OrderBy(l => l.Name);
            }
        }

        #region "INotifyPropertyChanged"

        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler handler1 = PropertyChangedEvent;
                while (true)
                {
                    var handler2 = handler1;
                    var handler3 = (PropertyChangedEventHandler)System.Delegate.Combine(handler2, value);
                    // Same lock-free pattern as TracingArea: the swap succeeds only if no other
                    // thread changed the handler since it was read; otherwise the loop retries.
                    handler1 = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, handler3, handler2);
                    if (ReferenceEquals(handler1, handler2))
                        break;
                }
            }

            remove
            {
                System.ComponentModel.PropertyChangedEventHandler handler1 = PropertyChangedEvent;
                while (true)
                {
                    var handler2 = handler1;
                    var handler3 = (PropertyChangedEventHandler)System.Delegate.Remove(handler2, value);
                    handler1 = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, handler3, handler2);
                    if (ReferenceEquals(handler1, handler2))
                        break;
                }
            }
        }

        private void OnChanged(string PropertyName = null)
        {
            var ev = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, null, null);
            if (ev != null)
                ev(this, new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
        }

        #endregion

    }
}
