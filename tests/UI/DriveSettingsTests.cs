using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveComm.Info.UserFeedback;
using CloudDriveDialogs;
using CloudDriveUI.DataInfo;
using CloudDriveUI.My.Resources;
using CoveNative.Extensions;
using Microsoft.WindowsAPICodePack.Dialogs;
using Xunit;
using TaskStatus = CoveUtil.Tasks.Concurrent.Store.TaskStatus;

namespace CloudDrive.Tests.UI
{
    using Service = CloudDriveServiceStandIn.Service;

    /// <summary>
    /// The drive menu's settings (DriveSelectionBar's menu items): each goes from the drive's
    /// CloudDriveDataInfo through its confirmation to a task or an options change on the service.
    /// </summary>
    [Collection("UI")]
    public sealed class DriveSettingsTests : IDisposable
    {
        private readonly List<Guid> _drives = new List<Guid>();

        private CloudDriveDataInfo NewDrive(string name, Action<CloudDriveInfo> arrange = null)
        {
            var drive = Ui.CreateDrive(name);
            _drives.Add(drive.Uid);
            if (arrange != null)
                Arrange(drive.Uid, arrange);
            return new CloudDriveDataInfo(drive);
        }

        /// <summary>Changes the drive on the service, as the service would, and waits for the mirror.</summary>
        private static void Arrange(Guid uid, Action<CloudDriveInfo> arrange)
        {
            using (Ui.Served.UsingLockContext())
            {
                var served = Ui.Served.GetObjects<CloudDriveInfo>().Single(d => d.Uid == uid);
                arrange(served);
                Ui.Served.Save(served);
            }
            Ui.Sync();
        }

        public void Dispose()
        {
            Service.Local.Tasks.RunTime = TimeSpan.FromMilliseconds(50);
            Ui.Sync();
            foreach (var uid in _drives.Where(u => Ui.Served.GetObjects<CloudDriveInfo>().Any(d => d.Uid == u)))
                Ui.RunTask(Ui.Served.GetFirstObject<CloudDrivesInfo>(), "Unmount", new UnmountTaskState { CloudPartUid = uid });
        }

        private static Action<Form> Press(string button, List<string> texts)
        {
            return form =>
            {
                texts.AddRange(All<Label>(form).Select(l => l.Text));
                Ui.Find<Button>(form, b => b.Text.Replace("&", "") == button).PerformClick();
            };
        }

        private static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t)
                    yield return t;
                foreach (var inner in All<T>(c))
                    yield return inner;
            }
        }

        private static bool HasDriveLetter(string name)
        {
            return Ui.ServedDrive(name).GetBasicVolumes(Ui.Served).Single().AccessPaths.Any(p => p.sAccessPath.IsRootDirectory());
        }

        private static int TasksOf(string name)
        {
            return Ui.Served.GetObjects<TaskStatus>(Ui.ServedDrive(name)).Count;
        }

        [Fact]
        public void ClearCacheEmptiesTheReadCacheAndKeepsPinnedData()
        {
            var info = NewDrive("Clear");
            using (Ui.Served.UsingLockContext())
            {
                var statistics = Ui.Served.GetFirstObject<DiskStatisticsInfo>(Ui.ServedDrive("Clear"));
                statistics.ReadMapAllocated = 300 << 20;
                statistics.CachePinnedBytes = 20 << 20;
                Ui.Served.Save(statistics);
            }
            Ui.Sync();

            Ui.Answer(() => Assert.Equal(TaskDialogResult.Yes, ConfirmDialogService.DoDeleteCache()), "Yes");
            info.ClearCache();
            Ui.Answer(ConfirmDialogService.DoDeleteCacheCompleted, "OK");
            Ui.Sync();

            var after = Ui.Served.GetFirstObject<DiskStatisticsInfo>(Ui.ServedDrive("Clear"));
            Assert.Equal(0UL, after.ReadMapAllocated);
            Assert.Equal(20UL << 20, after.CachePinnedBytes);
        }

        [Fact]
        public void CleanupEndsTheDrivesNeedForCleanup()
        {
            var info = NewDrive("Cleanup", d => d.NeedsCleanup = true);
            Ui.Served.Add(new NeedsCleanupInfo { CloudDriveUid = Ui.ServedDrive("Cleanup").Uid });
            Ui.Sync();

            Ui.Answer(info.Cleanup, ResourceUI.Cleanup_ButtonCleanup);
            Ui.Sync();

            Assert.False(Ui.ServedDrive("Cleanup").NeedsCleanup);
            Assert.DoesNotContain(Ui.Served.GetObjects<NeedsCleanupInfo>(), n => n.CloudDriveUid == info.Item.Uid);
            Assert.False(Ui.MirrorDrive("Cleanup").NeedsCleanup);
        }

        [Fact]
        public void ReadOnlyIsSetAndClearedThroughItsDialogs()
        {
            var info = NewDrive("ReadOnly");

            Ui.Answer(info.SetReadOnly, "Enable");
            Ui.Sync();
            Assert.True(Ui.ServedDrive("ReadOnly").IsReadOnly);

            Ui.Answer(info.SetReadOnly, "Disable");
            Ui.Sync();
            Assert.False(Ui.ServedDrive("ReadOnly").IsReadOnly);
        }

        [Fact]
        public void DriveLetterIsRemovedAndAssignedAgain()
        {
            var info = NewDrive("Letter");
            Assert.True(HasDriveLetter("Letter"));

            Ui.Answer(info.SetDriveLetterEnabled, "Remove");
            Ui.Sync();
            Assert.False(HasDriveLetter("Letter"));

            Ui.Answer(info.SetDriveLetterEnabled, "Assign");
            Ui.Sync();
            Assert.True(HasDriveLetter("Letter"));
        }

        [Fact]
        public void DataDuplicationIsTurnedOnAndOff()
        {
            var info = NewDrive("Duplicate");

            Ui.Answer(info.SetDataDuplication, "Enable");
            Ui.Sync();
            Assert.Equal(2U, Ui.ServedDrive("Duplicate").ChunkDuplicationCount);

            Ui.Answer(info.SetDataDuplication, "Disable", "Yes");
            Ui.Sync();
            Assert.Equal(1U, Ui.ServedDrive("Duplicate").ChunkDuplicationCount);
        }

        [Fact]
        public void DisablingPartialDuplicationAsksNoSecondQuestion()
        {
            var info = NewDrive("Partial", d => { d.ChunkDuplicationCount = 2; d.PartialChunkDuplication = true; });

            Ui.Answer(info.SetDataDuplication, "Disable");
            Ui.Sync();

            Assert.Equal(1U, Ui.ServedDrive("Partial").ChunkDuplicationCount);
        }

        [Fact]
        public void RemountReconnectsADriveWithoutItsProvider()
        {
            var info = NewDrive("Remount", d => d.IsNoProvider = true);

            Ui.Answer(info.Remount, "Unmount and remount");
            Ui.Sync();

            Assert.False(Ui.ServedDrive("Remount").IsNoProvider);
        }

        [Fact]
        public void PerDriveOptionsReachTheService()
        {
            var info = NewDrive("Options");
            Func<CloudDriveOptions> served = () => Ui.Served.GetFirstObject<CloudDriveOptions>(Ui.ServedDrive("Options"));

            Ui.Answer(() => info.PinMetadata = true);
            Assert.True(served().PinMetadata);
            Ui.Sync();
            Ui.Answer(() => info.PinDirectories = true);
            Assert.True(served().PinDirectories);
            Ui.Sync();
            Ui.Answer(() => info.UploadVerification = true);
            Assert.True(served().IoManagerWriteVerification);
        }

        public static IEnumerable<object[]> Declines => new[]
        {
            new object[] { "read-only", (Action<CloudDriveDataInfo>)(i => i.SetReadOnly()), new object[] { ResourceUI.DeleteCloudDrive_ButtonCancel } },
            new object[] { "drive letter", (Action<CloudDriveDataInfo>)(i => i.SetDriveLetterEnabled()), new object[] { ResourceUI.DeleteCloudDrive_ButtonCancel } },
            new object[] { "duplication", (Action<CloudDriveDataInfo>)(i => i.SetDataDuplication()), new object[] { ResourceUI.DeleteCloudDrive_ButtonCancel } },
            new object[] { "duplication off", (Action<CloudDriveDataInfo>)(i => { Arrange(i.Item.Uid, d => d.ChunkDuplicationCount = 2); i.SetDataDuplication(); }), new object[] { "Disable", "No" } },
            new object[] { "remount", (Action<CloudDriveDataInfo>)(i => i.Remount()), new object[] { ResourceUI.DeleteCloudDrive_ButtonCancel } },
            new object[] { "cleanup", (Action<CloudDriveDataInfo>)(i => i.Cleanup()), new object[] { ResourceUI.DeleteCloudDrive_ButtonCancel } },
        };

        [Theory]
        [MemberData(nameof(Declines))]
        public void ADeclinedConfirmationStartsNothing(string command, Action<CloudDriveDataInfo> open, object[] answers)
        {
            var info = NewDrive("Declined " + command);

            Ui.Answer(() => open(info), answers);
            Ui.Sync();

            Assert.Equal(0, TasksOf("Declined " + command));
        }

        public static IEnumerable<object[]> Confirmations => new[]
        {
            new object[] { "SetReadOnly", (Action<CloudDriveDataInfo>)(i => i.SetReadOnly()), "Enable" },
            new object[] { "ModifyDrive", (Action<CloudDriveDataInfo>)(i => i.SetDriveLetterEnabled()), "Remove" },
            new object[] { "SetDuplication", (Action<CloudDriveDataInfo>)(i => i.SetDataDuplication()), "Enable" },
            new object[] { "Remount", (Action<CloudDriveDataInfo>)(i => i.Remount()), "Unmount and remount" },
            new object[] { "Cleanup", (Action<CloudDriveDataInfo>)(i => i.Cleanup()), ResourceUI.Cleanup_ButtonCleanup },
        };

        [Theory]
        [MemberData(nameof(Confirmations))]
        public void ADriveThatLeftWhileItsConfirmationWasOpenGetsNoTask(string task, Action<CloudDriveDataInfo> open, string confirm)
        {
            var info = NewDrive("Gone " + task);
            int ended = Ui.Served.GetObjects<TaskEndedInfo>().Count(n => n.TaskName == task);

            Ui.Answer(() => open(info), new Action<Form>(form =>
            {
                Ui.RunTask(Ui.Served.GetFirstObject<CloudDrivesInfo>(), "Unmount", new UnmountTaskState { CloudPartUid = info.Item.Uid });
                Ui.Find<Button>(form, b => b.Text.Replace("&", "") == confirm).PerformClick();
            }));
            Ui.Sync();

            Assert.Equal(ended, Ui.Served.GetObjects<TaskEndedInfo>().Count(n => n.TaskName == task));
        }

        [Fact]
        public void ATaskIsRefusedWhileAnotherRunsOnTheDrive()
        {
            var info = NewDrive("Busy");
            Service.Local.Tasks.RunTime = TimeSpan.FromSeconds(2);
            var texts = new List<string>();

            info.ClearCache();
            Assert.False(info.ReadOnlyIsEnabled);
            Ui.Answer(info.SetReadOnly, "Enable", Press("OK", texts));
            Ui.Sync();

            Assert.Contains(ResourceUI.DataInfo_CantStartTask, texts);
            Assert.False(Ui.ServedDrive("Busy").IsReadOnly);
        }

        [Fact]
        public void ACleanupRunningBesideDoesNotBlockOtherSettings()
        {
            var info = NewDrive("Beside");
            Service.Local.Tasks.RunTime = TimeSpan.FromSeconds(2);

            Ui.Answer(info.Cleanup, ResourceUI.Cleanup_ButtonCleanup);
            Assert.True(info.ReadOnlyIsEnabled);
            Assert.False(info.CleanupIsEnabled);
            Ui.Answer(info.SetReadOnly, "Enable");
            Ui.Sync();

            Assert.True(Ui.ServedDrive("Beside").IsReadOnly);
        }
    }
}
