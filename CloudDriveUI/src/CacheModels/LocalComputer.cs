/*
 * Represents the machine the UI runs on as an IComputer, reporting its DNS host name and fixed
 * values for host, port, sort order and enabled state. Connect switches the comm layer to a local
 * connection and drops pending store changes while holding the store lock, then refreshes the
 * store once the lock is released.
 */
using System;
using System.Net;
using CoveUtil;
using CloudDriveUI.UI.Model;

namespace CacheModels
{
    internal sealed class LocalComputer : IComputer
    {
        public string GetComputerName()
        {
            return Dns.GetHostName();
        }

        public bool IsDirectConnection()
        {
            bool result;
            // True only while the comm layer's current connection type is Local.
            if (CloudDriveComm.Comm.ConnectionType == CloudDriveComm.Comm.ConnectionTypes.Local)
                result = true;
            else
                result = false;
            return result;
        }

        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        public string Key
        {
            get
            {
                // The prefix keeps this key apart from keys that use the bare host name.
                return "LocalComputer_" + this.Name;
            }
        }

        public string Name
        {
            get
            {
                return Dns.GetHostName();
            }
        }

        public string GetDisplayName()
        {
            return Dns.GetHostName() + " (local)";
        }

        public string GetDescription()
        {
            return (string)null;
        }

        public int GetSortOrder()
        {
            return 0;
        }

        public string Host
        {
            get
            {
                return "localhost";
            }
        }

        public int Port
        {
            get
            {
                // The local connection needs no port.
                return 0;
            }
        }

        public void Connect()
        {
            this.SwitchToLocal();
        }

        private void SwitchToLocal()
        {
            // Holding the lock makes the connection switch and the reset of store changes one step
            // that other store users cannot interleave with.
            using (DisposableContext storeLockContext = CloudDriveUI.Main.Store.UsingLockContext(new Guid?(), new TimeSpan?()))
            {
                CloudDriveComm.Comm.SwitchToLocalConnectionType();
                CloudDriveUI.Main.Store.ResetChanges();
            }
            // Runs after the using block, so the refresh happens outside the lock.
            CloudDriveUI.Main.UpdateStore(false);
        }
    }
}
