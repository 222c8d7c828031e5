using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Threading;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.RemoteControl;
using CloudDriveComm.Info.UserFeedback;
using CloudDriveUI.DataInfo;
using CloudDriveUI.DriveDetails;
using CloudDriveUI.DataInfo.Spawners;
using CloudDriveUI.DataInfo.UserFeedback.Actions;
using CloudDriveUI.My.Resources;
using CoveUtil.OmniStore;
using Placeholders2;
using Xunit;

namespace CloudDrive.Tests.UI
{
    using DispatcherQueue = CloudDriveUI.DispatcherQueue;
    using Main = CloudDriveUI.Main;
    using Service = CloudDriveServiceStandIn.Service;
    using Settings = CloudDriveUI.Settings;

    [Collection("UI")]
    public class NotificationsAndComputersTests
    {
        #region Notices and their actions

        // The notice list (UserFeedbackDataInfo.FeedbackItems), its converter and dismissing all
        // handle UI.Model.NotificationItem, which holds a WPF Brush and does not load under Mono;
        // these tests start at the action the converter attaches to a notice.

        [Fact]
        public void CleanupNoticeActionCleansUpTheDrive()
        {
            var drive = Ui.CreateDrive("Needs cleanup");
            var notice = AddNotice(new NeedsCleanupInfo { CloudDriveUid = drive.Uid });

            Ui.Answer(() => new CleanupAction(drive.Uid).PerformAction(), ResourceUI.Cleanup_ButtonCleanup);
            Ui.Sync();

            Assert.False(Ui.Served.IsInStore(notice));
            Assert.False(Ui.ServedDrive("Needs cleanup").NeedsCleanup);
            Assert.DoesNotContain(Ui.Mirror.GetObjects<NeedsCleanupInfo>(), n => n.CloudDriveUid == drive.Uid);
        }

        [Fact]
        public void CleanupIsNotStartedWhenDeclinedOrWhenTheDriveIsGone()
        {
            var drive = Ui.CreateDrive("Cleanup declined");
            var notice = AddNotice(new NeedsCleanupInfo { CloudDriveUid = drive.Uid });

            Ui.Answer(() => new CleanupAction(drive.Uid).PerformAction(), ResourceUI.DeleteCloudDrive_ButtonCancel);
            Ui.Answer(() => new CleanupAction(Guid.NewGuid()).PerformAction());
            Ui.Sync();

            Assert.True(Ui.Served.IsInStore(notice));
            Assert.True(Ui.ServedDrive("Cleanup declined").NeedsCleanup);
        }

        /// <summary>Leaves a notice on the service (its drive marked as the notice says) and waits for the mirror.</summary>
        static T AddNotice<T>(T notice) where T : UserFeedbackInfo
        {
            notice.Timestamp = DateTime.UtcNow;
            using (Ui.Served.UsingLockContext())
            {
                Ui.Served.Add(notice);
                if (notice is NeedsCleanupInfo cleanup)
                {
                    var drive = Ui.Served.GetObjects<CloudDriveInfo>().Single(d => d.Uid == cleanup.CloudDriveUid);
                    drive.NeedsCleanup = true;
                    Ui.Served.Save(drive);
                }
            }
            Ui.Sync();
            return notice;
        }

        #endregion

        #region The first-drive-created window

        [Fact]
        public void TheFirstDriveCreatedOpensTheWindowOnce()
        {
            OnAFreshService(() =>
            {
                var spawner = new FirstDriveCreatedSpawner();
                Ui.CreateDrive("First");
                Assert.Equal(1, WindowsOpened());
                Assert.True(Settings.Main.Item.Spawners_FirstCloudDriveMessageShown);

                new FirstDriveCreatedSpawner();
                Assert.Equal(0, WindowsOpened());
                GC.KeepAlive(spawner);
            });
        }

        [Fact]
        public void NoFirstDriveWindowOnceMoreThanOneDriveIsHere()
        {
            OnAFreshService(() =>
            {
                Ui.CreateDrive("One");
                Ui.CreateDrive("Two");
                new FirstDriveCreatedSpawner();
                Assert.False(Settings.Main.Item.Spawners_FirstCloudDriveMessageShown);

                // The second drive counted as found: the counts pass, but with two drives here
                // the message is given up for good.
                var statistics = Ui.Served.GetFirstObject<LifetimeStatistics>();
                statistics.DrivesCreated = 1;
                statistics.DrivesFound = 1;
                Ui.Served.Save(statistics);
                Ui.Sync();
                new FirstDriveCreatedSpawner();
                Assert.True(Settings.Main.Item.Spawners_FirstCloudDriveMessageShown);
                Assert.Equal(0, WindowsOpened());
            });
        }

        /// <summary>
        /// Runs the body against a new, empty service, with the first-drive message not yet shown
        /// and Main's dispatcher queue on this thread.
        /// </summary>
        static void OnAFreshService(Action body)
        {
            var service = Service.Local;
            var queue = Main.DispatcherQueue;
            bool shown = Settings.Main.Item.Spawners_FirstCloudDriveMessageShown;
            try
            {
                Service.Local = new Service();
                Service.Local.Tasks.RunTime = service.Tasks.RunTime;
                Main.DispatcherQueue = new DispatcherQueue();
                Settings.Main.Item.Spawners_FirstCloudDriveMessageShown = false;
                Ui.Sync();
                body();
            }
            finally
            {
                WindowsOpened();
                Main.DispatcherQueue = queue;
                Settings.Main.Item.Spawners_FirstCloudDriveMessageShown = shown;
                Service.Local = service;
                Ui.Sync();
            }
        }

        /// <summary>
        /// Runs the calls queued on this thread's dispatcher and counts those that open a WPF
        /// window (here, where WPF is absent, each fails for want of PresentationFramework).
        /// </summary>
        static int WindowsOpened()
        {
            int windows = 0;
            while (true)
            {
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                try
                {
                    Dispatcher.PushFrame(frame);
                    return windows;
                }
                catch (TargetInvocationException ex) when (ex.GetBaseException() is FileNotFoundException missing && missing.Message.Contains("PresentationFramework"))
                {
                    windows++;
                }
            }
        }

        #endregion

        #region Computers

        [Fact]
        public void ConnectingToADetectedComputerAndBackToThisOne()
        {
            var endpoint = AddEndpoint("192.0.2.7", DetectedEndpoint.VersionMatches.SameVersion);
            try
            {
                var remote = Main.Computers.Computers.OfType<DetectedEndpointComputer>().Single(c => c.Host == "192.0.2.7");
                remote.Connect();
                Ui.Sync();
                Assert.Equal(Comm.ConnectionTypes.Remote, Comm.ConnectionType);
                Assert.Equal(Comm.ServiceStates.Stopped, Main.ServiceState);
                Assert.Null(Ui.Mirror.GetFirstObject<CloudDrivesInfo>());

                Assert.IsType<LocalEndpointDataInfo>(Main.Computers.Computers.First()).Connect();
                Assert.Equal(Comm.ServiceStates.Ready, Main.ServiceState);
                Assert.NotNull(Ui.Mirror.GetFirstObject<CloudDrivesInfo>());
            }
            finally
            {
                BackToLocal(endpoint);
            }
        }

        [Fact]
        public void TheRememberedComputerIsConnectedOnceDetectedAtTheSameVersion()
        {
            Settings.Main.Item.RemoteControl_ConnectToAtStartup = "192.0.2.8";
            var computers = new ComputersDataInfo();
            Settings.Main.Item.RemoteControl_ConnectToAtStartup = null;
            var older = AddEndpoint("192.0.2.8", DetectedEndpoint.VersionMatches.OlderVersion);
            IStorable same = null;
            try
            {
                Assert.Equal(Comm.ConnectionTypes.Local, Comm.ConnectionType);
                same = AddEndpoint("192.0.2.8", DetectedEndpoint.VersionMatches.SameVersion);
                Assert.Equal(Comm.ConnectionTypes.Remote, Comm.ConnectionType);
                Ui.Sync();
                Assert.Equal(Comm.ServiceStates.Stopped, Main.ServiceState);
                GC.KeepAlive(computers);
            }
            finally
            {
                BackToLocal(older, same);
            }
        }

        [Fact]
        public void AnEndpointOfThisComputerIsNotListed()
        {
            var own = Dns.GetHostEntry(Dns.GetHostName()).AddressList.First();
            var endpoint = AddEndpoint(own.ToString(), DetectedEndpoint.VersionMatches.SameVersion);
            try
            {
                Assert.DoesNotContain(Main.Computers.Computers.OfType<DetectedEndpointComputer>(), c => c.Host == own.ToString());
            }
            finally
            {
                BackToLocal(endpoint);
            }
        }

        static DetectedEndpoint AddEndpoint(string address, DetectedEndpoint.VersionMatches match)
        {
            var endpoint = new DetectedEndpoint { Value = new DetectedEndpoint.Endpoint { Address = IPAddress.Parse(address), Port = 10565 }, VersionMatch = match };
            Ui.Served.Add(endpoint);
            Ui.Sync();
            return endpoint;
        }

        static void BackToLocal(params IStorable[] added)
        {
            Comm.SwitchToLocalConnectionType();
            foreach (var item in added.Where(Ui.Served.IsInStore))
                Ui.Served.Delete(Ui.Served.GetObjectId(item));
            Ui.Sync();
            Assert.Equal(Comm.ServiceStates.Ready, Main.ServiceState);
        }

        #endregion

        #region Window size and state

        // WindowStateManager.Register(Form) is reached through a program form: called from another
        // assembly, Mono resolves the call against the WPF overload too, which does not load.

        [Fact]
        public void AFormsSizeIsRememberedForItsNextOpening()
        {
            var drive = Ui.CreateDrive("Details size");
            Settings.Main.Item.Sizes.Remove("DriveDetails");
            Settings.Main.Item.Save();
            using (var form = new DriveDetailsForm(drive))
            {
                form.Show();
                form.Size = new Size(520, 340);
                form.Close();
            }

            using (var saved = Store.Create(true, true, Settings.SettingsDirectory, false, null, false, false))
                Assert.Equal(new System.Windows.Size(520, 340), saved.GetFirstObject<CloudDriveComm.Info.SettingsUI.Main>().Sizes["DriveDetails"]);
            using (var again = new DriveDetailsForm(drive))
                Assert.Equal(new Size(520, 340), again.Size);
        }

        #endregion
    }
}
