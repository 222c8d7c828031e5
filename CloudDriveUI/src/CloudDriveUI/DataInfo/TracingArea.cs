/*
 * Lazily builds, for one named tracing area, a list of selectable TracingAreaLevel entries, one
 * per TracingLevels value, from the areas that Comm1 reports. It shows the area's name followed by
 * the initial of whichever level is checked. Each level entry keeps a back reference to this area
 * and calls OnChanged here when it becomes checked, so listeners re-read Name. The PropertyChanged
 * event lives in a field that is updated by compare-and-swap loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CoveUtil;
using CloudDriveComm;
using CloudDriveUI.My.Resources;

namespace CloudDriveUI.DataInfo
{
    internal sealed class TracingArea : INotifyPropertyChanged
    {

        private string m_Name;

        public TracingArea(string Name)
        {
            m_Name = Name;
        }

        public string Name
        {
            get
            {
                var levels = LogLevels;
                // SingleOrDefault gives null when no level is checked or the load failed, and it
                // throws if more than one is checked, so the level list must never hold two
                // checked entries.
                var log = levels == null ? null : levels.SingleOrDefault(l => l.IsChecked);
                if (log == null)
                    return (m_Name).ToHumanEnum();
                // Only the first character of the level's enum name is kept, so two levels with
                // the same initial look the same here.
                return (m_Name.ToHumanEnum()) + " (" + (log.Level).ToString().Substring(0, 1) + ")";
            }
        }

        private List<TracingAreaLevel> m_LogLevels;

        public IEnumerable<TracingAreaLevel> LogLevels
        {
            get
            {
                if (m_LogLevels == null)
                {
                    try
                    {
                        // The whole area list is fetched again just for this one area; if this
                        // call throws, m_LogLevels stays null and the next read retries.
                        var areas = Comm1.Create().GetTracingAreas().ToList();
                        m_LogLevels = new List<TracingAreaLevel>();
                        // The list is assigned before this lookup, so if no area, or more than
                        // one, has this key, Single throws and an empty list stays cached and is
                        // not reloaded.
                        var area = areas.Single(a => (a.Key) == m_Name);
                        // An entry starts checked when its value equals the level the service
                        // currently reports for this area.
                        foreach (var level in (TracingLevels[])Enum.GetValues(typeof(TracingLevels)))
                            m_LogLevels.Add(new TracingAreaLevel(this, area.Key, level, (level == area.Value)));
                    }
                    catch (Exception ex)
                    {
                        CloudDriveDialogs.MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, ex);
                    }
                }
                return m_LogLevels;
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
                    // CompareExchange stores the new delegate only if the field still holds the
                    // value read before; if another add or remove ran in between, the loop retries
                    // with the fresh value.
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

        public void OnChanged(string PropertyName = null)
        {
            // CompareExchange with null and null never changes the field, so it acts as an atomic
            // read, and a null PropertyName tells WPF listeners that all properties changed.
            var ev = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, null, null);
            if (ev != null)
                ev(this, new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
        }

        #endregion

    }
}
