/*
 * Represents the local machine as an entry in the computers list, backed by a LocalEndpoint item
 * in the store. Its name comes from that item, or from the machine name when none is stored; the
 * address is fixed at localhost with port 0. Connect switches Comm to the local connection type,
 * discards pending store changes, refreshes the store and raises a change. Selection is judged
 * against the parent ComputersDataInfo.
 */
using CoveUtil;
using CloudDriveComm;
using CloudDriveComm.Info.RemoteControl;
using CoveUtil.OmniStore;
using CloudDriveUI;
using Main = CloudDriveUI.Main;
using CloudDriveUI.DataInfo;
using CloudDriveUI.UI.Model;

namespace Placeholders2
{
    internal sealed class LocalEndpointDataInfo : CoveUtil.DataInfo.BaseItemDataInfo<LocalEndpoint>, IComputer
    {
        /// <summary>
        /// In this class it is used only to read SelectedComputer.
        /// </summary>
        private ComputersDataInfo Parent;

        public LocalEndpointDataInfo(ComputersDataInfo Computers) : base(Main.Store)
        {
            Parent = Computers;

            this.RegisterWatchType<LocalEndpoint>();
        }

        public string Name
        {
            get
            {
                using (this.Store.UsingLockContext())
                {
                    // Falls back to the machine name when no LocalEndpoint is stored; Key is built
                    // from Name, so Key changes once the item appears and carries a different
                    // name.
                    if (this.Item == null)
                    {
                        return CloudDriveUI.My.MyServices2.Computer.Name;
                    }
                    else
                    {
                        return this.Item.Name;
                    }
                }
            }
        }

        public string GetName()
        {
            return Name;
        }
        public string GetDescription()
        {
            return null;
        }
        public string GetAddress()
        {
            return "localhost";
        }
        public string Host
        {
            get { return GetAddress(); }
        }
        public int Port
        {
            // The local connection needs no port.
            get { return 0; }
        }
        public int GetSortOrder()
        {
            return 0;
        }
        public bool IsSelectedComputer()
        {
            // Also counts as selected when the parent has no selection at all, so the local
            // machine stands in as the default entry.
            return (this == Parent.SelectedComputer) || (Parent.SelectedComputer == null);
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        public override string Key
        {
            get { return "LocalEndpointDataInfo_" + Name; }
        }

        public void Connect()
        {
            // Acts only when IsChecked compares equal to false; otherwise Connect does nothing.
            if (IsChecked == false)
            {
                using (Main.Store.UsingLockContext())
                {
                    // The switch and ResetChanges happen together under the store lock, and
                    // UpdateStore and RaiseChanged run only after the lock context is left.
                    CloudDriveComm.Comm.SwitchToLocalConnectionType();

                    Main.Store.ResetChanges();
                }
                Main.UpdateStore(false);
                RaiseChanged();
            }

        }
    }
}
