/*
 * Presents the stored update-check result as licence status for the UI and acts as the storage
 * backend for ActivationBridge. The constructor hands the bridge delegates to this instance's
 * methods, which read the licence blob and activation id through SingleItem accessors on
 * Main.Store and write them back through Comm1. Status converts the first UpdateCheckInfo in the
 * store into a Licensing3.LicenseState, and GetRetailLicenseText and Background derive their text
 * and colour from that state. A change of connection type re-raises the two text visibility
 * properties.
 */
using System;
using CloudDriveComm.Info;
using System.Windows.Media;
using System.Windows;
using CloudDriveComm;
using CoveUtil.DataInfo;
using CoveUtil;
using CloudDriveUI.My;
using CoveUtil.OmniStore;
using App.Licensing2;
using App.Licensing;
using CoveUtil.OmniStore.Accessors;
using LicenseStates = App.Licensing2.Licensing3.LicenseStates;

namespace CloudDriveUI.DataInfo
{
    sealed class UpdateCheckDataInfo : BaseItemDataInfo<UpdateCheckInfo>
    {
        /// <summary>
        /// Read by GetLicenseBlobStream; its Item is null when no blob is stored.
        /// </summary>
        private SingleItem<LicenseBlob> TheLicenseBlob;
        /// <summary>
        /// Read by GetActivationIdInfo; a null Item makes that method supply a fresh random id.
        /// </summary>
        private SingleItem<ActivationId> ActivationIdInfo;

        public UpdateCheckDataInfo(Store TheStore) : base(TheStore)
        {
            this.RegisterWatchType<UpdateCheckInfo>();
            this.TheLicenseBlob = new SingleItem<LicenseBlob>(Main.Store, false);
            ActivationIdInfo = new SingleItem<ActivationId>(Main.Store, false);

            // Each bridge setter receives a delegate to a method of this instance, so the bridge's
            // later licence and activation reads and writes go through this object and the store.
            this.RegisterRebexEvents();

            // The local and remote text visibilities depend only on the connection type, so a
            // change of connection type must re-raise them.
            Comm.ConnectionTypeChangedWeak += Comm_ConnectionTypeChangedWeak;
        }



        private void RegisterRebexEvents()
        {
            ActivationBridge.SetActivationReader(new ActivationBridge.ActivationReader(GetActivationIdInfo));
            ActivationBridge.SetActivationWriter(new ActivationBridge.ActivationWriter(SetActivationIdInfo));
            ActivationBridge.SetLicenseReader(new ActivationBridge.LicenseReader(GetLicenseBlobStream));
            ActivationBridge.SetLicenseWriter(new ActivationBridge.LicenseWriter(SetLicenseBlobStream));
            ActivationBridge.SetOpenUriHandler(new ActivationBridge.UriOpenHandler(OpenWebsite));
            ActivationBridge.SetUriProvider(new ActivationBridge.UriProvider(GetLicenseCheckWebCheckUri));
            ActivationBridge.SetProductNameProvider(new ActivationBridge.ProductNameProvider(GetLicenseCheckWebCheckBindingString));
        }


        private void OpenWebsite(System.Uri a)
        {
            Main.OpenWebsite(a);
        }

        public new Licensing3.LicenseState? Status
        {
            get
            {
                using (Main.Store.UsingLockContext())
                {
                    var UpdateInfo = Main.Store.GetFirstObject<UpdateCheckInfo>(false);
                    // With no UpdateCheckInfo in the store the result is null, which
                    // GetRetailLicenseText turns into empty text and Background into green.
                    if (UpdateInfo == null) return null;

                    var TheState = new Licensing3.LicenseState();
                    TheState.dpn(UpdateInfo.NextCheckTime);

                    UpdateCheckInfo.Statuses statuses = UpdateInfo.LastStatus;
                    // Each update-check status maps to the LicenseStates value of the same name,
                    // except NotConnecting, which maps to NotConnected; any unlisted value falls
                    // back to NotCheckedYet.
                    switch (statuses)
                    {
                        case CloudDriveComm.Info.UpdateCheckInfo.Statuses.NotCheckedYet:
                            {
                                TheState.dpl(LicenseStates.NotCheckedYet);
                                break;
                            }
                        case CloudDriveComm.Info.UpdateCheckInfo.Statuses.NotConnecting:
                            {
                                TheState.dpl(LicenseStates.NotConnected);
                                break;
                            }
                        case CloudDriveComm.Info.UpdateCheckInfo.Statuses.NoUpdateAvailable:
                            {
                                TheState.dpl(LicenseStates.NoUpdateAvailable);
                                break;
                            }
                        case CloudDriveComm.Info.UpdateCheckInfo.Statuses.UpdateAvailable:
                            {
                                TheState.dpl(LicenseStates.UpdateAvailable);
                                break;
                            }
                        case CloudDriveComm.Info.UpdateCheckInfo.Statuses.LicenseError:
                            {
                                TheState.dpl(LicenseStates.LicenseError);
                                break;
                            }
                        case CloudDriveComm.Info.UpdateCheckInfo.Statuses.BeingChecked:
                            {
                                TheState.dpl(LicenseStates.BeingChecked);
                                break;
                            }
                        default:
                            {
                                TheState.dpl(LicenseStates.NotCheckedYet);
                                break;
                            }
                    }

                    return TheState;
                }
            }
        }

        


        public Visibility TrialLicenseVisibility
        {
            get { return System.Windows.Visibility.Collapsed; }
        }

        public Visibility LocalTrialLicenseTextVisibility
        {
            get
            {
                // The two texts are not strict opposites: the local text is hidden only for Remote
                // and the remote text only for Local, so a ConnectionType that is neither value
                // shows both.
                if (Comm.ConnectionType == Comm.ConnectionTypes.Remote)
                {
                    return System.Windows.Visibility.Collapsed;
                }
                else
                {
                    return System.Windows.Visibility.Visible;
                }
            }
        }

        public Visibility RemoteTrialLicenseTextVisibility
        {
            get
            {
                if (Comm.ConnectionType == Comm.ConnectionTypes.Local)
                {
                    return System.Windows.Visibility.Collapsed;
                }
                else
                {
                    return System.Windows.Visibility.Visible;
                }
            }
        }

        public string GetRetailLicenseText
        {
            get
            {
                // BeingChecked with a time from dpm formats the days into the resource string, and
                // UpdateAvailable gives the TrialExpired text; a null status, a missing time or
                // any other state gives "".
                var TheStatus = this.Status;
                if (TheStatus == null) return "";
                var TheStatus2 = TheStatus.Value;

                if (TheStatus2.GetState() == LicenseStates.BeingChecked)
                {
                    var TimeLeft = TheStatus2.dpm();
                    if (TimeLeft != null)
                    {
                        var TheTimeSpan = TimeLeft.Value;

                        // TotalDays is fractional: 36 hours left passes 1.5 to the format string.
                        var Result = TheTimeSpan.TotalDays;

                        return String.Format(CloudDriveUI.My.Resources.ResourceUI.LicenseDataInfo_GetRetailLicenseText, Result);
                    }
                }

                if (TheStatus2.GetState() == LicenseStates.UpdateAvailable)
                {
                    return My.Resources.ResourceUI.LicenseDataInfo_TrialExpired;
                }
                return "";
            }
        }

        public Brush Background
        {
            get
            {
                var TheStatus = this.Status;

                if (TheStatus == null) return new SolidColorBrush(Colors.Green);
                var TheStatus2 = TheStatus.Value;

                if (TheStatus2.GetState() == LicenseStates.BeingChecked)
                {
                    var TimeLeft = TheStatus2.dpm();
                    if (TimeLeft != null)
                    {
                        var TheTimeSpan = TimeLeft.Value;

                        var Result = TheTimeSpan.TotalDays;

                        // Thresholds are inclusive: 1.5 days gives DarkRed, 7 days gives
                        // DarkGoldenrod, and 12 days falls through to green, because the state is
                        // BeingChecked and not UpdateAvailable.
                        if (Result <= 2)
                        {
                            return new SolidColorBrush(Colors.DarkRed);
                        }
                        else if (Result <= 10.0)
                        {
                            return new SolidColorBrush(Colors.DarkGoldenrod);
                        }
                    }
                }
                if (TheStatus2.GetState() == LicenseStates.UpdateAvailable)
                {
                    return new SolidColorBrush(Colors.DarkRed);
                }
               

                

                return new SolidColorBrush(Colors.Green);
            }
        }


        /// <summary>
        /// Each call wraps the stored bytes in a new MemoryStream and returns null when no blob is
        /// stored; the AppInfo argument is not used.
        /// </summary>
        System.IO.Stream GetLicenseBlobStream(AppInfo a)
        {
            var TheLicenseBlob = this.TheLicenseBlob.Item;

            if (TheLicenseBlob != null)
            {
                return new System.IO.MemoryStream(TheLicenseBlob.Value);
            }
            else
            {
                return null;
            }
        }

        void SetLicenseBlobStream(AppInfo a, System.IO.Stream b)
        {
            // The buffer is sized from b.Length (b.Length - 1 + 1 equals b.Length), so the stream
            // has to report its length; the copy and the Comm1 call run through ReportingAction
            // instead of being called directly.
            Action TheAction = new Action(() =>
            {
                byte[] buffer = new byte[b.Length - 1 + 1];

                // Rewinds first so the copy starts at the beginning even if the caller left the
                // position at the end.
                b.Seek(0, System.IO.SeekOrigin.Begin);
                b.Read(buffer, 0, buffer.Length);

                Comm1.Create().SetLicenseBlob(buffer);
            });
            new CoveUtil.ReportingAction(true, false).Run(TheAction);
        }


        /// <summary>
        /// With no stored id, every call returns a new random Guid marked as not from the cloud,
        /// and nothing is saved here, so repeated calls give different ids until one is written
        /// through SetActivationIdInfo.
        /// </summary>
        ActivationBridge.ActivationInfo GetActivationIdInfo(AppInfo a)
        {
            var TheActivationId = this.ActivationIdInfo.Item;
            if (TheActivationId != null)
            {
                var TheInfo = new ActivationBridge.ActivationInfo();
                TheInfo.SetActivationId(TheActivationId.Value);
                TheInfo.SetIsFromCloud(TheActivationId.IsFromCloud);
                return TheInfo;
            }
            else
            {
                var TheInfo = new ActivationBridge.ActivationInfo();
                TheInfo.SetActivationId(Guid.NewGuid());
                TheInfo.SetIsFromCloud(false);
                return TheInfo;
            }
        }

        /// <summary>
        /// Sends the id through Comm1 and then refreshes the store; any failure is only traced as a
        /// warning, with the message appended to the resource text, and is not passed back to the
        /// bridge.
        /// </summary>
        void SetActivationIdInfo(AppInfo a, Guid TheGuid, bool IsFromCloud)
        {
            try
            {
                Comm1.Create().SetActivationId(TheGuid, IsFromCloud);

                Main.UpdateStore(true);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning(My.Resources.ResourceUI.LicenseDataInfo_SetActivationId + ex.Message);
            }
        }



        /// <summary>
        /// TrimEnd removes every trailing slash before "?Cloud=True" is added when linked, so a
        /// support URI ending in "/support/" becomes ".../support?Cloud=True".
        /// </summary>
        Uri GetLicenseCheckWebCheckUri(AppInfo a)
        {
            if (TeldeToCloudClientLibrary.Main.IsLinked)
                return new Uri(a.GetSupportUri().ToString().TrimEnd('/') + "?Cloud=True");
            else
                return new Uri(a.GetSupportUri().ToString().TrimEnd('/'));
        }

        string GetLicenseCheckWebCheckBindingString(AppInfo a)
        {
            return "";
        }

      

        void Comm_ConnectionTypeChangedWeak(object sender, Comm.ConnectionTypeChangedEventArgs e)
        {
            this.RaiseChanged("LocalTrialLicenseTextVisibility", "RemoteTrialLicenseTextVisibility");
        }

    }
}
