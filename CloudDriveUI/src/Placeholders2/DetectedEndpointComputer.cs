using System;
using System.Windows.Forms;
using System.Linq;
using System.Net;

using Microsoft.VisualBasic;

using CloudDriveComm;

namespace Placeholders2
{
    /// <summary>
    /// Data info about a specific computer.
    /// </summary>
    internal sealed class DetectedEndpointComputer : CoveUtil.DataInfo.BaseSpecificItemDataInfo<CloudDriveComm.Info.RemoteControl.DetectedEndpoint>, CloudDriveUI.UI.Model.IComputer
    {
        /// <summary>
        /// Display name of the computer.
        /// </summary>
        public string Name
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (Item == null)
                        return "";

                    // The version note is appended after the endpoint text, separated by a space.
                    switch (Item.VersionMatch)
                    {
                        case CloudDriveComm.Info.RemoteControl.DetectedEndpoint.VersionMatches.NewerVersion:
                            return Item.ToString() + " " + CloudDriveUI.My.Resources.ResourceUI.DetectedEndpointComputer_NewerVersion;
                        case CloudDriveComm.Info.RemoteControl.DetectedEndpoint.VersionMatches.OlderVersion:
                            return Item.ToString() + " " + CloudDriveUI.My.Resources.ResourceUI.DetectedEndpointComputer_OlderVersion;
                        default:
                            return Item.ToString();
                    }
                }
            }
        }
        /// <summary>
        /// Display name of the computer.
        /// </summary>
        public string GetComputerName()
        {
            return Name;
        }
        /// <summary>
        /// Displayable IP of the computer.
        /// </summary>
        public string GetAddressText()
        {
            using (Store.UsingLockContext())
            {
                if (Item == null)
                    return "";

                return Item.Value.Address.ToString();
            }
        }
        /// <summary>
        /// Displayable IP of the computer. Null if invalid store.
        /// </summary>
        public string GetAddressNullable()
        {
            using (Store.UsingLockContext())
            {
                // Unlike GetAddressText, this checks store membership, so a stale item yields null
                // instead of an address.
                if (IsFrozen || Store.IsInStore(Item))
                    return Item.Value.Address.ToString();

                return null;
            }
        }
        /// <summary>
        /// Displayable port of the computer. 0 if invalid store.
        /// </summary>
        public int GetPortNumber()
        {
            using (Store.UsingLockContext())
            {
                // 0 marks an invalid store, never a real port.
                if (IsFrozen || Store.IsInStore(Item))
                    return Item.Value.Port;

                return 0;
            }
        }
        /// <summary>
        /// Address to connect to. Null if invalid store.
        /// </summary>
        public string Host
        {
            get { return GetAddressNullable(); }
        }
        /// <summary>
        /// Port to connect to. 0 if invalid store.
        /// </summary>
        public int Port
        {
            get { return GetPortNumber(); }
        }
        /// <summary>
        /// Selected computer.
        /// </summary>
        public bool IsSelectedComputer()
        {
            // This is reference equality, so it is true only for this exact instance, not one with
            // equal data.
            return this == ComputersDataInfo.SelectedComputer;
        }
        /// <summary>
        /// Is the Computer enabled to be selected?
        /// </summary>
        public bool IsEnabled
        {
            get 
            {
                using (Store.UsingLockContext())
                {
                    if (Item == null)
                        return false;

                    // Only endpoints with the same version can be selected. Newer and older ones
                    // are listed but disabled.
                    return Item.VersionMatch == CloudDriveComm.Info.RemoteControl.DetectedEndpoint.VersionMatches.SameVersion;
                }
            }
        }

        public override string Key
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (Item == null)
                        return "DetectedEndpoint_";

                    // The endpoint value's text makes the key unique among detected endpoints. A
                    // null item gives just the prefix.
                    return "DetectedEndpoint_" + Item.Value.ToString();
                }
            }
        }

        private CloudDriveUI.DataInfo.ComputersDataInfo ComputersDataInfo;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Computers">Parent data info.</param>
        /// <param name="DetectedEndpoint">Detected endpoint that contains the IP.</param>
        public DetectedEndpointComputer(CloudDriveUI.DataInfo.ComputersDataInfo Computers, CloudDriveComm.Info.RemoteControl.DetectedEndpoint DetectedEndpoint)
            : base(CloudDriveUI.Main.Store, DetectedEndpoint)
        {
            ComputersDataInfo = Computers;
        }

        /// <summary>
        /// Is this computer the local machine? Null if invalid store.
        /// </summary>
        /// <returns></returns>
        public bool? IsOnThisMachine()
        {
            // The host lookup runs before the lock is taken, so the store is not held during a
            // possibly slow DNS call.
            var addresses = Dns.GetHostEntry(Dns.GetHostName());

            IPAddress ip;
            using (Store.UsingLockContext())
            {
                // A frozen instance stays readable even after it is removed from the store.
                // Otherwise, an item no longer in the store gives null, and Connect then does
                // nothing.
                if (IsFrozen == false && Store.IsInStore(Item) == false)
                    return null;
                
                ip = Item.Value.Address;
            }
            // Local means the endpoint address is one of this host's resolved addresses. An
            // address not in that list counts as remote.
            if (addresses.AddressList.Contains(ip))
                return true;

            return false;
        }
        /// <summary>
        /// Select this computer.
        /// </summary>
        public void Connect()
        {
            //Clicked on the local computer.
            bool? LocalComputerClicked = IsOnThisMachine();
            // A null result, meaning the store is invalid, matches neither branch, so nothing is
            // selected.
            if (LocalComputerClicked == true)
            {
                SelectLocal();
            }
            else if (LocalComputerClicked == false)
            {
                SelectRemote();
            }
        }
        /// <summary>
        /// Select this local computer.
        /// </summary>
        private void SelectLocal()
        {
            using (CloudDriveUI.Main.Store.UsingLockContext())
            {
                CloudDriveComm.Comm.SwitchToLocalConnectionType();
                CloudDriveUI.Main.Store.ResetChanges();
            }

            // The store update and change notification run after the lock is released.
            CloudDriveUI.Main.UpdateStore(false);
            RaiseChanged();
        }
        /// <summary>
        /// Select this remote computer.
        /// </summary>
        private void SelectRemote()
        {
            // The credential key is built from the display name, so a computer with a version note
            // uses a different key than the same computer at the same version. This reads Name
            // before the lock below is taken, and Name takes the lock itself.
            NetworkCredential Password = Cove.GUI.AuthenticationDialog.GetStoredCredentials("CLOUDDRIVE/" + Name);

            using (Store.UsingLockContext())
            {
                if (Item == null)
                    return;

                // Item is copied before Freeze so the connect call below still has the endpoint
                // once the store is reset.
                var detectedEndpoint = Item;

                //Freeze myself, because I am about to be destroyed.
                Freeze();

                //Force sync manager changes, because everything is going to be destroyed.
                CloudDriveUI.Main.Store.ResetChanges();

                //Try to connect.
                CloudDriveComm.Comm.SwitchToRemoteConnectionType(detectedEndpoint.Value.Address.ToString(), detectedEndpoint.Value.Port, Password);

                //Update information.
                ComputersDataInfo.SelectedComputer = null;
                // The selected computer is cleared and this frozen instance is kept as the
                // connecting one. Freezing keeps its address and port readable after it leaves the
                // store.
                ComputersDataInfo.ConnectingComputer = this;
            }
        }
    }
}
