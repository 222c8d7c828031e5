using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.UserFeedback;
using CloudDriveDialogs;
using CloudDriveUI.DataInfo;
using CloudDriveUI.My.Resources;
using CloudDriveUI.UI.Dialogs;
using Xunit;
using Main = CloudDriveUI.Main;

namespace CloudDrive.Tests.UI
{
    using Service = CloudDriveServiceStandIn.Service;

    [Collection("UI")]
    public class ConnectionAndOptionsTests
    {
        private static Options ServedOptions => Ui.Served.GetFirstObject<Options>();

        private static CloudDriveOptions ServedOptionsOf(CloudDriveInfo drive) => Ui.Served.GetFirstObject<CloudDriveOptions>(Ui.ServedDrive(drive.Name));

        /// <summary>An answer that types the text into the dialog's text box and presses its button.</summary>
        private static Action<Form> Type(string text, string button) => form =>
        {
            Ui.Find<TextBox>(form, t => true).Text = text;
            Ui.Find<Button>(form, b => b.Text == button).PerformClick();
        };

        [Fact]
        public void TheUpdateLoopMirrorsTheServiceByItself()
        {
            Ui.Sync();
            Assert.Equal(Ui.Served.GetObjects<ProviderInfo>().Select(p => p.Name), Ui.Mirror.GetObjects<ProviderInfo>().Select(p => p.Name));

            var changed = (Options)ServedOptions.Clone();
            changed.AllowDuplicateChunks = !changed.AllowDuplicateChunks;
            Ui.Served.Update(Ui.Served.GetObjectId(ServedOptions), changed);

            var until = DateTime.UtcNow.AddSeconds(5);
            while (Ui.Mirror.GetFirstObject<Options>()?.AllowDuplicateChunks != changed.AllowDuplicateChunks && DateTime.UtcNow < until)
                Thread.Sleep(50);
            Assert.Equal(changed.AllowDuplicateChunks, Ui.Mirror.GetFirstObject<Options>().AllowDuplicateChunks);
        }

        [Fact]
        public void ChangesAppliedFromTheServiceAreNotSentBack()
        {
            var drive = Ui.CreateDrive("No echo");
            Service.Local.SetDiskOptions(drive.Uid, new CloudDriveOptions { PinMetadata = true });
            long version = Ui.Served.CurrentVersion;

            Ui.Sync();

            Assert.True(Ui.Mirror.GetFirstObject<CloudDriveOptions>(Ui.MirrorDrive(drive.Name)).PinMetadata);
            Assert.Equal(version, Ui.Served.CurrentVersion);
        }

        [Fact]
        public void TheBootOverlayFollowsALostAndRegainedConnection()
        {
            var overlay = Main.ServiceConnection;
            Ui.Sync();
            Assert.False(overlay.IsBooting);

            Comm.SwitchToRemoteConnectionType("elsewhere", 1, null);
            try
            {
                Main.UpdateStore();
                Assert.Equal(Comm.ServiceStates.Stopped, Main.ServiceState);
                Assert.Empty(Ui.Mirror.GetObjects<ProviderInfo>());
                Assert.True(overlay.IsConnecting);
                Assert.True(overlay.IsBooting);
                Assert.StartsWith(ResourceUI.ServiceConnectionDataInfo_ConnectingToService, overlay.BootingText);
            }
            finally
            {
                Comm.SwitchToLocalConnectionType();
            }

            Main.UpdateStore();
            Assert.Equal(Comm.ServiceStates.Ready, Main.ServiceState);
            Assert.NotEmpty(Ui.Mirror.GetObjects<ProviderInfo>());
            Assert.False(overlay.IsBooting);
            Assert.Equal(ResourceUI.ServiceConnectionDataInfo_OneMoment, overlay.BootingText);
        }

        [Fact]
        public void AnOptionSetWhileTheServiceIsUnreachableIsReportedAndNotApplied()
        {
            Ui.Sync();
            var options = new OptionsDataInfo();
            bool was = options.ShowRetryErrors;

            Comm.SwitchToRemoteConnectionType("elsewhere", 1, null);
            try { Ui.Answer(() => options.ShowRetryErrors = !was, "OK"); }
            finally { Comm.SwitchToLocalConnectionType(); }
            Ui.Sync();

            Assert.Equal(was, ServedOptions.ShowRetryErrors);
            Assert.Equal(was, options.ShowRetryErrors);
        }

        [Fact]
        public void AForcedUpdateCheckRunsOnTheService()
        {
            Ui.Sync();
            int count = ServedOptions.ForceUpdateCheckCount;

            Ui.Answer(() => new OptionsDataInfo().ForceUpdateCheck(), "OK");

            Assert.Equal(count + 1, ServedOptions.ForceUpdateCheckCount);
            Assert.Equal(UpdateCheckInfo.Statuses.NotConnecting, Ui.Served.GetFirstObject<UpdateCheckInfo>().LastStatus);
            Assert.Equal(UpdateCheckInfo.Statuses.NotConnecting, Ui.Mirror.GetFirstObject<UpdateCheckInfo>().LastStatus);
        }

        [Fact]
        public void ResettingAllSettingsRestoresTheServicesDefaults()
        {
            var drive = Ui.CreateDrive("Reset");
            Service.Local.SetOptions(new Options { AllowDuplicateChunks = true });
            Service.Local.SetDiskOptions(drive.Uid, new CloudDriveOptions { PinMetadata = true });
            Service.Local.SetDiskOptions(Guid.Empty, new CloudDriveGlobalOptions { IoManagerReadThreads = 4 });
            Ui.Sync();

            Ui.Answer(() => new SettingsResetter().ResetAllSettings(), (Action<Form>)(form =>
            {
                Ui.Find<CheckBox>(form, c => true).Checked = true;
                Ui.Find<Button>(form, b => b.Text == ResourceUI.ResetAllSettings_Reset).PerformClick();
            }));

            Assert.False(ServedOptions.AllowDuplicateChunks);
            Assert.False(ServedOptionsOf(drive).PinMetadata);
            var global = Ui.Served.GetFirstObject<CloudDriveGlobalOptions>(Ui.Served.GetFirstObject<GlobalInfo>());
            Assert.Equal(0, global.IoManagerReadThreads);
            Assert.True(global.IoManagerWriteThreadBackgroundIo);
        }

        [Fact]
        public void AForcedUnsafeStartMarksTheDrivesOnTheService()
        {
            var drive = Ui.CreateDrive("Unsafe start");

            Ui.Answer(() => new ForceUnsafeStartPrompt().ShowForceUnsafeStartDialog(), ResourceUI.ForceUnsafeStart_Rebuild);

            Assert.True(Ui.ServedDrive(drive.Name).UnsafeStart);
            Assert.Contains(Ui.Served.GetObjects<UnsafeStartInfo>(), n => n.CloudDriveUid == drive.Uid);
        }

        [Fact]
        public void BootTimeLoggingIsRegisteredOnTheService()
        {
            Ui.Answer(() => new BootTimeLogging().ShowBootLogDialog(), ResourceUI.BootTimeLogging_Enable, ResourceUI.BootTimeLogging_Reboot_Later);

            Assert.True(Service.Local.BootTimeLoggingRegistered);
        }

        [Fact]
        public void DeclinedPromptsLeaveTheServiceUnchanged()
        {
            var drive = Ui.CreateDrive("Declined");
            Service.Local.SetOptions(new Options { AllowDuplicateChunks = true, StopUploadingOnHttpErrors = new[] { 500 } });
            Ui.Sync();
            bool bootLogging = Service.Local.BootTimeLoggingRegistered;
            var options = new OptionsDataInfo();
            var errors = options.StopUploadingOnHttpErrors;
            Action editHttpErrors = () =>
            {
                if (HttpErrorFilter.EditHttpErrors(ref errors))
                    options.StopUploadingOnHttpErrors = errors;
            };

            Ui.Answer(() => new SettingsResetter().ResetAllSettings(), ResourceUI.DeleteCloudDrive_ButtonCancel);
            Ui.Answer(() => new ForceUnsafeStartPrompt().ShowForceUnsafeStartDialog(), ResourceUI.Dialog_Close);
            Ui.Answer(() => new BootTimeLogging().ShowBootLogDialog(), ResourceUI.Dialog_Close);
            Ui.Answer(editHttpErrors, Type("404", "Cancel"));
            Ui.Answer(editHttpErrors, Type("404, 999", "OK"), "OK");

            Assert.True(ServedOptions.AllowDuplicateChunks);
            Assert.False(Ui.ServedDrive(drive.Name).UnsafeStart);
            Assert.Equal(bootLogging, Service.Local.BootTimeLoggingRegistered);
            Assert.Equal(new[] { 500 }, ServedOptions.StopUploadingOnHttpErrors);
        }
    }
}
