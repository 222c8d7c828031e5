// Stand-in for the maker's CloudDriveComm library: the UI's own settings, kept in the UI's settings
// store (CloudDriveComm.Info.SettingsUI).
using System;
using System.Collections.Generic;
using CoveUtil.OmniStore;

namespace CloudDriveComm.Info.SettingsUI
{
    public sealed class Main : StorableBase
    {
        private bool _Expand_IsVisible = true;
        private Guid _LastSelectedDriveUid;
        private int _LastDrivesCount;
        private string _RemoteControl_ConnectToAtStartup;
        private bool _Spawners_FirstCloudDriveMessageShown;
        private SizeMap _Sizes;
        private PointMap _Positions;
        private WindowStateMap _WindowStates;

        /// <summary>
        /// Whether the vertical layout offers to expand the window; cleared once the window has
        /// been wide.
        /// </summary>
        public bool Expand_IsVisible { get => _Expand_IsVisible; set => Set(ref _Expand_IsVisible, value); }
        public Guid LastSelectedDriveUid { get => _LastSelectedDriveUid; set => Set(ref _LastSelectedDriveUid, value); }
        public int LastDrivesCount { get => _LastDrivesCount; set => Set(ref _LastDrivesCount, value); }
        /// <summary>
        /// The address of the computer to connect to at start, or null for this one.
        /// </summary>
        public string RemoteControl_ConnectToAtStartup { get => _RemoteControl_ConnectToAtStartup; set => Set(ref _RemoteControl_ConnectToAtStartup, value); }
        public bool Spawners_FirstCloudDriveMessageShown { get => _Spawners_FirstCloudDriveMessageShown; set => Set(ref _Spawners_FirstCloudDriveMessageShown, value); }
        // Window geometry by window name.
        public SizeMap Sizes { get => _Sizes; set => Set(ref _Sizes, value); }
        public PointMap Positions { get => _Positions; set => Set(ref _Positions, value); }
        public WindowStateMap WindowStates { get => _WindowStates; set => Set(ref _WindowStates, value); }

        public void Save()
        {
            HoldingStore.Save(this);
        }

        /// <summary>
        /// Brings settings saved by an older version forward: maps they lack are added empty.
        /// </summary>
        public void Upgrade()
        {
            if (Sizes == null)
                Sizes = new SizeMap();
            if (Positions == null)
                Positions = new PointMap();
            if (WindowStates == null)
                WindowStates = new WindowStateMap();
        }
    }

    // The maps keep plain numbers, so the settings carry no WPF types; only the accessors the
    // window code calls take them.

    public sealed class SizeMap : Dictionary<string, double[]>
    {
        public bool TryGetValue(string name, out System.Windows.Size size)
        {
            double[] value;
            bool found = base.TryGetValue(name, out value) && value != null && value.Length == 2;
            size = found ? new System.Windows.Size(value[0], value[1]) : default(System.Windows.Size);
            return found;
        }

        public new System.Windows.Size this[string name]
        {
            get { var value = base[name]; return new System.Windows.Size(value[0], value[1]); }
            set { base[name] = new[] { value.Width, value.Height }; }
        }
    }

    public sealed class PointMap : Dictionary<string, double[]>
    {
        public bool TryGetValue(string name, out System.Windows.Point point)
        {
            double[] value;
            bool found = base.TryGetValue(name, out value) && value != null && value.Length == 2;
            point = found ? new System.Windows.Point(value[0], value[1]) : default(System.Windows.Point);
            return found;
        }

        public new System.Windows.Point this[string name]
        {
            get { var value = base[name]; return new System.Windows.Point(value[0], value[1]); }
            set { base[name] = new[] { value.X, value.Y }; }
        }
    }

    /// <summary>
    /// Window states by their number (Normal 0, Minimized 1, Maximized 2). The accessors are
    /// typed by the caller's enum, so neither WPF's nor Windows Forms' enum is named here.
    /// </summary>
    public sealed class WindowStateMap : Dictionary<string, int>
    {
        public bool TryGetValue<T>(string name, out T state) where T : struct
        {
            int value;
            bool found = base.TryGetValue(name, out value);
            state = found ? (T)Enum.ToObject(typeof(T), value) : default(T);
            return found;
        }

        public new Enum this[string name]
        {
            set { base[name] = Convert.ToInt32(value); }
        }
    }
}
