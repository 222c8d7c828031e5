using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.DataInfo;
using CloudDriveUI.Extensions.Tasks;
using CloudDriveUI.My.Resources;
using CoveUtil.OmniStore;
using Xunit;
using TaskStatus = CoveUtil.Tasks.Concurrent.Store.TaskStatus;

namespace CloudDrive.Tests.UI
{
    using Service = CloudDriveServiceStandIn.Service;

    [Collection("UI")]
    public class DriveListAndStatusTests
    {
        [Fact]
        public void DriveListIsTheOnlineDrivesByNameThenNewDrive()
        {
            var list = new CloudDrivesDataInfo();
            Ui.CreateDrive("List Charlie");
            Ui.CreateDrive("List Alpha");
            Ui.CreateDrive("List Bravo");

            var drives = list.CloudDrives.ToArray();
            Assert.IsType<NewDriveDataInfo>(drives.Last());
            Assert.Equal(new[] { "List Alpha", "List Bravo", "List Charlie" }, drives.Select(d => d.Title).Where(t => t.StartsWith("List ")));
            // The bar (UI/Controls/DriveSelectionBar.cs, DrivesChanged) auto-selects the newest auto-selectable entry.
            Assert.Equal("List Bravo", drives.Where(d => d.IsAutoSelectable).OrderByDescending(d => d.AutoSelectTimestamp).First().Title);
        }

        [Fact]
        public void ADriveThatGoesOfflineDropsFromTheList()
        {
            Ui.CreateDrive("Offline");
            var list = new CloudDrivesDataInfo();
            var raised = new List<string>();
            list.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            Assert.Contains("Offline", list.CloudDrives.Select(d => d.Title));

            var served = Ui.ServedDrive("Offline");
            served.IsOnline = false;
            Ui.Served.Save(served);
            Ui.Sync();

            Assert.Contains("CloudDrives", raised);
            Assert.DoesNotContain("Offline", list.CloudDrives.Select(d => d.Title));
            Ui.RunTask(Ui.Served.GetFirstObject<CloudDrivesInfo>(), "Unmount", new UnmountTaskState { CloudPartUid = served.Uid });
        }

        [Fact]
        public void AbortCancelsTheDrivesRunningTaskOnTheService()
        {
            var drive = Ui.CreateDrive("Abort");
            var status = new CloudDriveDataInfo(drive).DriveStatus;
            Slowly(() =>
            {
                Assert.True(drive.StartTask(Ui.Mirror, "SetDuplication", new SetDuplicationTaskState { DuplicationCount = 2 }, true));
                var served = ServedStatus(Ui.ServedDrive("Abort"), "SetDuplication");
                served.TaskProgress = 0.25;
                Ui.Served.Save(served);
                CloudDriveUI.Main.UpdateStore(false);
                Assert.Equal(ResourceUI.DriveStatusDataInfo_SettingDuplication + " (25.0%)", status.Caption);
                Assert.True(status.CanAbort);

                status.AbortRunningTask();
                Assert.False(status.CanAbort);
            });
            Ui.Sync();
            Assert.Equal(TaskStatus.TaskRunStates.Canceled, ServedStatus(Ui.ServedDrive("Abort"), "SetDuplication").TaskRunState);
            Assert.Equal(0u, Ui.ServedDrive("Abort").ChunkDuplicationCount);
            Assert.Equal(ResourceUI.DriveStatusDataInfo_Status, status.Caption);
        }

        [Fact]
        public void TheNewDriveEntryShowsAndAbortsTasksOnAllDrives()
        {
            var status = new NewDriveDataInfo().DriveStatus;
            var root = Ui.Mirror.GetFirstObject<CloudDrivesInfo>();
            var local = Ui.Served.GetObjects<ProviderInfo>().First(p => p.Name == "Local");
            Slowly(() =>
            {
                Assert.True(root.StartTask(Ui.Mirror, "Connect", new ConnectTaskState { ProviderUid = local.ProviderUid, SecretName = "Aborted login" }, true));
                Assert.Equal(ResourceUI.DriveStatusDataInfo_Connecting, status.Caption);
                status.AbortRunningTask();
            });
            Ui.Sync();
            Assert.Equal(TaskStatus.TaskRunStates.Canceled, ServedStatus(Ui.Served.GetFirstObject<CloudDrivesInfo>(), "Connect").TaskRunState);
            Assert.DoesNotContain(Ui.Served.GetObjects<ProviderCredentialInfo>(), c => c.Name == "Aborted login");
        }

        [Fact]
        public void AbortOfATaskThatAlreadyEndedShowsTheError()
        {
            var drive = Ui.CreateDrive("Ended");
            var status = new CloudDriveDataInfo(drive).DriveStatus;
            // Holding the mirror's lock keeps Main's poll from catching up: the UI still shows the task running.
            using (Ui.Mirror.UsingLockContext())
            {
                Assert.True(drive.StartTask(Ui.Mirror, "SetDuplication", new SetDuplicationTaskState { DuplicationCount = 2 }, true));
                Assert.True(status.CanAbort);
                while (ServedStatus(Ui.ServedDrive("Ended"), "SetDuplication").TaskRunState == TaskStatus.TaskRunStates.Running)
                    System.Threading.Thread.Sleep(10);
                Assert.True(ErrorShown(() => status.AbortRunningTask(), ResourceUI.DataInfo_CantCancelTask));
            }
            Assert.Equal(2u, Ui.ServedDrive("Ended").ChunkDuplicationCount);
            Assert.False(status.IsWorking);
        }

        [Fact]
        public void WhileADriveTaskRunsOnlyABackgroundCleanupLetsAnotherStart()
        {
            var drive = Ui.CreateDrive("Busy list");
            var status = new CloudDriveDataInfo(drive).DriveStatus;
            Slowly(() =>
            {
                Assert.True(drive.StartTask(Ui.Mirror, "SetDuplication", new SetDuplicationTaskState { DuplicationCount = 2 }, true));
                Assert.False(status.TaskRunIsEnabled);
                bool started = true;
                Assert.True(ErrorShown(() => started = drive.StartTask(Ui.Mirror, "SetReadOnly", new SetReadOnlyTaskState { IsReadOnly = true }, true), ResourceUI.DataInfo_CantStartTask));
                Assert.False(started);
                Ui.Sync();

                Assert.True(drive.StartTask(Ui.Mirror, "Cleanup", new CleanupTaskState(), false, drive));
                Assert.True(status.TaskRunIsEnabled);
                Assert.True(drive.StartTask(Ui.Mirror, "SetReadOnly", new SetReadOnlyTaskState { IsReadOnly = true }, true));
            });
            Ui.Sync();
            Assert.True(Ui.ServedDrive("Busy list").IsReadOnly);
        }

        [Fact]
        public void PausingOneDrivesUploadsReachesItsOptionsOnTheService()
        {
            var info = new CloudDriveDataInfo(Ui.CreateDrive("Paused"));
            info.Bandwidth.UploadsPaused = true;
            Assert.True(Ui.Served.GetFirstObject<CloudDriveOptions>(Ui.ServedDrive("Paused")).IoManagerWriteDisabled);
        }

        [Fact]
        public void ANewDrivesBandwidthReadsNothingMovedYet()
        {
            var bandwidth = new CloudDriveDataInfo(Ui.CreateDrive("Bandwidth")).Bandwidth;
            Assert.Equal(new[] { "0 bit/s", "0 bit/s" }, new[] { bandwidth.UploadSpeedText, bandwidth.DownloadSpeedText });
        }

        [Fact]
        public void PausingAllUploadsReachesEveryOnlineDriveOnTheService()
        {
            Ui.CreateDrive("All One");
            Ui.CreateDrive("All Two");
            var options = new OptionsDataInfo();
            options.AllUploadsPaused = true;
            try
            {
                Ui.Sync();
                Assert.All(Ui.Served.GetObjects<CloudDriveInfo>().Where(d => d.IsOnline), d => Assert.True(Ui.Served.GetFirstObject<CloudDriveOptions>(d).IoManagerWriteDisabled));
                Assert.True(options.AllUploadsPaused);
            }
            finally { options.AllUploadsPaused = false; }
        }

        private static TaskStatus ServedStatus(IStorable owner, string taskName)
        {
            return Ui.Served.GetObjects<TaskStatus>(owner).Single(s => s.TaskName == taskName);
        }

        /// <summary>Runs the service's tasks long enough to look at them while they run.</summary>
        private static void Slowly(Action act)
        {
            var runTime = Service.Local.Tasks.RunTime;
            Service.Local.Tasks.RunTime = TimeSpan.FromSeconds(3);
            try { act(); }
            finally { Service.Local.Tasks.RunTime = runTime; }
        }

        /// <summary>Runs show, which opens one dialog, presses its OK and tells whether it had this heading.</summary>
        private static bool ErrorShown(Action show, string heading)
        {
            bool shown = false;
            Ui.Answer(show, (Action<Form>)(form =>
            {
                shown = Ui.Find<Label>(form, l => l.Text == heading) != null;
                ((Button)form.AcceptButton).PerformClick();
            }));
            return shown;
        }
    }
}
