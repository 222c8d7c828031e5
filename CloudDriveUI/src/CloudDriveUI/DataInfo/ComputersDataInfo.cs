/*
 * Tracks the computers that the UI can connect to and the visibility of the related controls.
 * Computers merges detected endpoints, leaving out those on this machine, with an entry for the
 * local machine placed first. The constructor reads the computer name saved for startup; when a
 * detected endpoint with that address and the same version is added while connected locally, it is
 * connected once and the name is cleared. Switching to a remote connection also clears the name,
 * and any service state other than ready or not authenticated clears ConnectingComputer.
 */
using CloudDriveComm;
using CloudDriveComm.Info.RemoteControl;
using CoveUtil.DataInfo;
using CoveUtil.OmniStore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CloudDriveUI.DataInfo
{
    public sealed class ComputersDataInfo : BaseItemsDataInfo<DetectedEndpoint>
    {
        private CloudDriveUI.UI.Model.IComputer _SelectedComputer;
        private CloudDriveUI.UI.Model.IComputer _ConnectingComputer;
        private object _LastChosenComputerLock = new object();
        private string _LastChosenComputerName;

        public Visibility ComputersVisibility
        {
            get
            {
                var options = Main.Store.GetFirstObject<CloudDriveComm.Info.Options>(false);
                // Without an Options record the computer list stays hidden.
                return options == null ? Visibility.Collapsed : (options.EnableRemoteControl ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        public Visibility SwitchToLocalVisibility
        {
            get
            {
                // The switch-back entry appears only while the list is hidden and the connection
                // is remote, so the user still has a way back to this machine.
                if ((ComputersVisibility == Visibility.Collapsed)
                    && CloudDriveComm.Comm.ConnectionType == CloudDriveComm.Comm.ConnectionTypes.Remote)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public string SwitchToLocalText
        {
            get
            {
                // The resource text is filled in with this machine's name.
                return String.Format(My.Resources.ResourceUI.ComputersDataInfo_ConnectToLocal, System.Environment.MachineName);
            }
        }

        public Visibility TurnOnRemoteControlVisibility
        {
            get
            {
                var options = Main.Store.GetFirstObject<CloudDriveComm.Info.Options>(false);
                // Offered only when the list is hidden, the connection is local, remote control is
                // off and the service connection reports IsBooting; a missing Options record hides
                // it.
                return options == null ? Visibility.Collapsed : (ComputersVisibility == Visibility.Collapsed && CloudDriveComm.Comm.ConnectionType == CloudDriveComm.Comm.ConnectionTypes.Local && !options.EnableRemoteControl && Main.ServiceConnection.IsBooting ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        public string SelectedComputerName
        {
            get
            {
                // Computers always starts with a local entry, so First never runs on an empty
                // sequence when nothing is selected.
                return SelectedComputer != null ? SelectedComputer.Name : Computers.First().Name;
            }
        }

        public IEnumerable<CloudDriveUI.UI.Model.IComputer> Computers
        {
            get
            {
                var computers = new List<CloudDriveUI.UI.Model.IComputer>();
                using (Store.UsingLockContext())
                {
                    foreach (var detected in Items.OrderBy(a => a.ToString()))
                    {
                        var info = new Placeholders2.DetectedEndpointComputer(this, detected);
                        // Endpoints on this machine are left out, so the machine is not listed
                        // twice.
                        if (info.IsOnThisMachine() == false)
                            computers.Add(info);
                    }
                }
                // When remote, the list starts with the LocalEndpointDataInfo placeholder and the
                // local machine is sorted in among the others by name; when local, the local
                // machine heads the list.
                if (IsRemote)
                {
                    computers.Add(new CacheModels.LocalComputer());
                    return (new CloudDriveUI.UI.Model.IComputer[] { new Placeholders2.LocalEndpointDataInfo(this) }.Union(computers.OrderBy(a => a.Name))).ToArray();
                }
                return (new CloudDriveUI.UI.Model.IComputer[] { new CacheModels.LocalComputer() }.Union(computers.OrderBy(a => a.Name))).ToArray();
            }
        }

        public CloudDriveUI.UI.Model.IComputer SelectedComputer
        {
            get
            {
                return _SelectedComputer;
            }

            set
            {
                _SelectedComputer = value;
                RaiseChanged();
            }
        }

        /// <summary>
        /// Unlike SelectedComputer, setting this raises no change notification.
        /// </summary>
        public CloudDriveUI.UI.Model.IComputer ConnectingComputer
        {
            get
            {
                return _ConnectingComputer;
            }
            set
            {
                _ConnectingComputer = value;
            }
        }

        public bool IsRemote
        {
            get
            {
                return CloudDriveComm.Comm.ConnectionType == CloudDriveComm.Comm.ConnectionTypes.Remote;
            }
        }

        public ComputersDataInfo()
            : base(Main.Store, GlobalCache: false, PropertyChangeTypes: PropertyChangeTypes.All & ~PropertyChangeTypes.Changed)
        {
            _LastChosenComputerName = Settings.Main.Item.RemoteControl_ConnectToAtStartup;

            RegisterWatchType<DetectedEndpoint>(PropertyChangeTypes: PropertyChangeTypes.All & ~PropertyChangeTypes.Changed);
            RegisterWatchType<LocalEndpoint>(PropertyChangeTypes: PropertyChangeTypes.All & ~PropertyChangeTypes.Changed);
            RegisterWatchType<CloudDriveComm.Info.Options>();

            // A change to IsBooting only affects TurnOnRemoteControlVisibility, so only that
            // property is raised.
            Main.ServiceConnection.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ServiceConnection_PropertyChanged);

            CloudDriveComm.Comm.ConnectionTypeChangedWeak += new EventHandler<Comm.ConnectionTypeChangedEventArgs>(Comm_ConnectionTypeChangedWeak);
            Main.ServiceStateChangedWeak += new EventHandler<Main.ServiceStateChangedEventArgs>(Main_ServiceStateChangedWeak);
        }

        private void ServiceConnection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "IsBooting"))
                RaiseChanged("TurnOnRemoteControlVisibility");
        }

        private void Comm_ConnectionTypeChangedWeak(object sender, Comm.ConnectionTypeChangedEventArgs e)
        {
            RaiseChanged("IsRemote");

            // Once connected remotely, the saved startup name no longer triggers an automatic
            // connect.
            if (e.NewConnectionType == CloudDriveComm.Comm.ConnectionTypes.Remote)
                _LastChosenComputerName = null;
        }

        private void Main_ServiceStateChangedWeak(object sender, Main.ServiceStateChangedEventArgs e)
        {
            switch (e.NewServiceState)
            {
                case CloudDriveComm.Comm.ServiceStates.NotAuthenticated:
                case CloudDriveComm.Comm.ServiceStates.Ready:
                    break;
                // Any state other than not authenticated (the credentials can still be entered)
                // or ready ends a pending connection attempt.
                default:
                    ConnectingComputer = null;
                    break;
            }
        }

        protected override void OnItemAdded(CoveUtil.OmniStore.IStorable Item)
        {
            // The lock makes checking and clearing the saved name one step, so a single addition
            // consumes it.
            lock (_LastChosenComputerLock)
            {
                // Auto-connect only happens while this UI is connected to the local service.
                if ((_LastChosenComputerName != null) && !IsRemote)
                {
                    var detectedInfo = Item as DetectedEndpoint;
                    // The endpoint address is compared case-insensitively with the saved name; an
                    // endpoint with a different version is passed over and the name is kept for a
                    // later addition.
                    if( (detectedInfo != null)
                        && string.Equals(detectedInfo.Value.Address.ToString(), _LastChosenComputerName, StringComparison.OrdinalIgnoreCase)
                        && (detectedInfo.VersionMatch == DetectedEndpoint.VersionMatches.SameVersion))
                    {
                        var computer = new Placeholders2.DetectedEndpointComputer(this, detectedInfo);
                        if (computer != null)
                        {
                            // Clearing the name before Connect means a repeated addition of the
                            // same endpoint does not connect again.
                            _LastChosenComputerName = null;
                            computer.Connect();
                        }
                    }

                    var endpointInfo = Item as LocalEndpoint;
                    // A local endpoint whose name matches the saved name also clears it, without
                    // connecting.
                    if ((endpointInfo != null)
                        && string.Equals(endpointInfo.Name, _LastChosenComputerName, StringComparison.OrdinalIgnoreCase))
                        _LastChosenComputerName = null;
                }
            }
        }
    }
}
