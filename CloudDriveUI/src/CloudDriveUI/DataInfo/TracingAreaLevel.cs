/*
 * Represents one trace level of a TracingArea and behaves like a radio button. Checking it writes
 * the new level for its area to the service through Comm1, then clears the sibling entries and
 * notifies them and the owning area. Entries are created by TracingArea.LogLevels with a back
 * reference to that area, and the setter walks that area's cached LogLevels list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CoveUtil;
using CloudDriveComm;
using CloudDriveUI.My.Resources;

namespace CloudDriveUI.DataInfo
{
    internal sealed class TracingAreaLevel : INotifyPropertyChanged
    {
        private TracingLevels m_Level;
        private bool m_IsChecked;
        private TracingArea m_TracingArea;

        private string m_AreaName;

        public TracingLevels Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        public bool IsChecked
        {
            get
            {
                return m_IsChecked;
            }
            set
            {
                // Setting an entry that is already checked, even to false, saves nothing and only
                // raises a change so listeners re-read the still-true value; an entry is cleared
                // only through ClearChecked.
                if ((m_IsChecked))
                {
                    OnChanged();
                    return;
                }
                // Save
                try
                {
                    var comm1 = Comm1.Create();
                    // The full area list is read, this area's pair is swapped for one that carries
                    // this Level, and the whole list is sent back, so other areas keep their
                    // current levels.
                    var areas = comm1.GetTracingAreas().ToList();
                    // Single throws if the service no longer reports exactly one area with this
                    // name, and that exception lands in the catch below.
                    var area = areas.Single(a => (a.Key) == m_AreaName);
                    areas.Remove(area);
                    // Update
                    areas.Add(new KeyValuePair<string, TracingLevels>(m_AreaName, this.Level));
                    // Save
                    comm1.SetTracingArea(areas);
                }
                catch (Exception ex)
                {
                    CloudDriveDialogs.MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, ex);
                }
                // Update IsChecked
                m_IsChecked = value;
                OnChanged();

                // LogLevels is the cached list that holds this entry, so the ReferenceEquals check
                // skips it and every other entry is cleared without a save.
                foreach (TracingAreaLevel level in m_TracingArea.LogLevels)
                {
                    if (!ReferenceEquals(level, this))
                    {
                        level.ClearChecked();
                        level.OnChanged();
                    }
                }
                // Notifies the area so its Name, which carries the initial of the checked level,
                // is re-read.
                m_TracingArea.OnChanged();
            }
        }

        public TracingAreaLevel(TracingArea TracingArea, string AreaName, TracingLevels Level, bool IsChecked)
        {
            m_TracingArea = TracingArea;
            m_AreaName = AreaName;
            this.Level = Level;
            m_IsChecked = IsChecked;
        }

        /// <summary>
        /// Clears the flag without saving or raising PropertyChanged, so the caller has to call
        /// OnChanged afterwards, as the IsChecked setter does.
        /// </summary>
        public void ClearChecked()
        {
            m_IsChecked = false;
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
            var ev = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, null, null);
            if (ev != null)
                ev(this, new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
        }

        #endregion

    }
}
