using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using CacheModels;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveComm.Info.TaskStates;
using CloudDriveComm.Info.UserFeedback;
using CloudDriveDialogs;
using CloudDriveUI.DataInfo;
using CloudDriveUI.DataInfo.UserFeedback.Actions;
using CloudDriveUI.My.Resources;
using Xunit;
using CloudDriveComm.Info.ProviderMetadata;

namespace CloudDrive.Tests.UI
{
    using Service = CloudDriveServiceStandIn.Service;
    using TaskExtensions = CloudDriveUI.Extensions.Tasks.TaskExtensions;

    /// <summary>
    /// The drive bar's commands on one drive: detach, destroy, unlock, retry mount, reauthorize,
    /// resize and set cache size. Their WPF windows (EnterKey, EnterPassphrase, Login, Resize,
    /// SetCacheSize) don't load under Mono, so those jobs start where the program goes on after the
    /// window, with the task state the window's logic would give.
    /// </summary>
    [Collection("UI")]
    public class DriveCommandsTests
    {
        [Fact]
        public void DetachGoesThroughTheDialog()
        {
            var info = new CloudDriveDataInfo(Ui.CreateDrive("Cmd detach"));
            Ui.Answer(() => info.Unmount(), "Detach");
            Ui.Sync();
            Assert.Null(Ui.ServedDrive("Cmd detach"));
            Assert.Null(Ui.MirrorDrive("Cmd detach"));
        }

        [Fact]
        public void DetachWithDataLeftToUploadAsksAgainAndNoKeepsTheDrive()
        {
            var drive = Arrange("Cmd detach pending", d =>
            {
                var statistics = Ui.Served.GetFirstObject<DiskStatisticsInfo>(d);
                statistics.WriteMapAllocated = 20 << 20;
                Ui.Served.Save(statistics);
            });
            Ui.Answer(() => new CloudDriveDataInfo(drive).Unmount(), "Detach", "No");
            Ui.Sync();
            Assert.NotNull(Ui.ServedDrive("Cmd detach pending"));
        }

        [Fact]
        public void DestroyTakesTheTypedWord()
        {
            var info = new CloudDriveDataInfo(Ui.CreateDrive("Cmd destroy"));
            Ui.Answer(() => info.Destroy(), ResourceUI.DestroyCloudDrive_ButtonDestroy, Type(" DESTROY "));
            Ui.Sync();
            Assert.Null(Ui.ServedDrive("Cmd destroy"));
            Assert.True(Ui.Served.GetObjects<ProviderCloudDriveInfo>().Single(d => d.Name == "Cmd destroy").IsDestroyed);
        }

        [Fact]
        public void DestroyCanceledOrNotConfirmedLeavesTheDrive()
        {
            var info = new CloudDriveDataInfo(Ui.CreateDrive("Cmd destroy declined"));
            Ui.Answer(() => info.Destroy(), ResourceUI.DeleteCloudDrive_ButtonCancel);
            Ui.Answer(() => info.Destroy(), ResourceUI.DestroyCloudDrive_ButtonDestroy, Type("destroyed"));
            Ui.Answer(() => info.Destroy(), ResourceUI.DestroyCloudDrive_ButtonDestroy, "Cancel");
            Ui.Sync();
            Assert.NotNull(Ui.ServedDrive("Cmd destroy declined"));
        }

        [Fact]
        public void UnlockWithAnotherDrivesKeyIsRefusedAndTheKeyFromTheBackupMountsTheDrive()
        {
            var key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            var otherKey = Enumerable.Range(2, 32).Select(i => (byte)i).ToArray();
            var drive = Locked("Cmd unlock key", key: key);
            Locked("Cmd other key", key: otherKey);

            StartUnlock(drive, new UnlockTaskState { CloudDriveUid = drive.Uid, Key = otherKey, DriveName = drive.Name });
            Assert.Equal(new object[] { CloudDriveInfo.MountStates.NotMounted, CloudDriveInfo.UnmountableReasons.WrongEncryptionKey },
                new object[] { Ui.MirrorDrive("Cmd unlock key").MountState, Ui.MirrorDrive("Cmd unlock key").UnmountableReason });
            Assert.True(Ui.Served.GetObjects<TaskEndedInfo>().Single(t => (t.TaskState as UnlockTaskState)?.CloudDriveUid == drive.Uid).WasError);

            string typed = new AccessKey(key).ToShortText();
            StartUnlock(drive, new UnlockTaskState
            {
                CloudDriveUid = drive.Uid,
                Key = AccessKey.Parse(typed.Trim()).CopyKeyBytes(),
                SaveEncryptionKey = true,
                DriveName = drive.Name,
            });
            var served = Ui.ServedDrive("Cmd unlock key");
            Assert.Equal(CloudDriveInfo.MountStates.Mounted, served.MountState);
            Assert.True(Ui.Served.GetFirstObject<KeyBlob>(served).ShouldPersist);
        }

        [Fact]
        public void UnlockWithThePassphraseMountsTheDrive()
        {
            var drive = Locked("Cmd unlock passphrase", passphrase: "correct horse");
            StartUnlock(drive, new UnlockTaskState { CloudDriveUid = drive.Uid, Passphrase = "correct horse", SaveEncryptionKey = false, DriveName = drive.Name });
            var served = Ui.ServedDrive("Cmd unlock passphrase");
            Assert.Equal(CloudDriveInfo.MountStates.Mounted, served.MountState);
            Assert.False(Ui.Served.GetFirstObject<KeyBlob>(served).ShouldPersist);
        }

        /// <summary>EnterKeyLogic's rule: the key is taken in either text form of the backup, and nothing else.</summary>
        [Fact]
        public void AKeyIsTakenInEitherBackupFormAndAMistypedOneIsNot()
        {
            var key = Enumerable.Range(0, 32).Select(i => (byte)(255 - i)).ToArray();
            string hex = "H" + string.Concat(key.Select(b => b.ToString("X2")));
            Assert.Equal(key, AccessKey.Parse(hex).CopyKeyBytes());
            Assert.Equal(key, AccessKey.Parse(new AccessKey(key).ToShortText()).CopyKeyBytes());
            Assert.False(AccessKey.TryParse(hex.Substring(0, 64), out _));
            Assert.False(AccessKey.TryParse("X" + hex.Substring(1), out _));
            Assert.False(AccessKey.TryParse("L" + new string('z', 60), out _));
        }

        [Fact]
        public void RetryMountMountsTheDrive()
        {
            var drive = Unmountable("Cmd retry");
            new CloudDriveDataInfo(drive).RetryMount();
            Ui.Sync();
            Assert.Equal(CloudDriveInfo.MountStates.Mounted, Ui.ServedDrive("Cmd retry").MountState);
        }

        [Fact]
        public void ATaskStartedWhileAnotherRunsIsRefusedAndItsButtonIsOff()
        {
            var uid = Unmountable("Cmd busy").Uid;
            var runTime = Service.Local.Tasks.RunTime;
            Service.Local.Tasks.RunTime = TimeSpan.FromSeconds(2);
            try
            {
                Assert.True(new ReauthorizeMountAction(uid).IsEnabled);
                new CloudDriveDataInfo(Ui.MirrorDrive("Cmd busy")).RetryMount();
                Assert.False(new ReauthorizeMountAction(uid).IsEnabled);
                Ui.Answer(() => new CloudDriveDataInfo(Ui.MirrorDrive("Cmd busy")).RetryMount(), "OK");
            }
            finally
            {
                Service.Local.Tasks.RunTime = runTime;
            }
            Ui.Sync();
            Assert.Single(Ui.Served.GetObjects<TaskEndedInfo>().Select(t => t.TaskState).OfType<RetryMountTaskState>(), s => s.CloudDriveUid == uid);
        }

        [Fact]
        public async Task ReauthorizeSignsTheDriveInAgain()
        {
            var drive = Unauthorized("Cmd reauthorize");
            var target = TaskExtensions.CreateTaskTarget(drive, Ui.Mirror, drive);
            Assert.True(await TaskExtensions.RunTaskAsync(target, Ui.Mirror, "Reauthorize", new ReauthorizeTaskState
            {
                ProviderSecretText = new LocalProviderSecret { UserName = "Cmd new login" }.Serialize(),
                DriveName = drive.Name,
                ProviderName = "Local",
            }));
            AssertSignedIn("Cmd reauthorize", "Cmd new login");
        }

        [Fact]
        public async Task ReauthorizeMountSignsTheDriveInAndMountsIt()
        {
            var drive = Unauthorized("Cmd reauthorize mount");
            var drives = Ui.Mirror.GetFirstObject<CloudDrivesInfo>();
            var target = TaskExtensions.CreateTaskTarget(drives, Ui.Mirror, drives, drive);
            Assert.True(await target.RunTaskWithoutProgress(Ui.Mirror, "ReauthorizeMount", new ReauthorizeMountTaskState
            {
                CloudDriveUid = drive.Uid,
                ProviderSecretText = new LocalProviderSecret { UserName = "Cmd mount login" }.Serialize(),
                DriveName = drive.Name,
                ProviderName = "Local",
            }));
            AssertSignedIn("Cmd reauthorize mount", "Cmd mount login");
        }

        [Fact]
        public void ReauthorizeIsOffForADriveThatWentOffline()
        {
            var uid = Unauthorized("Cmd offline").Uid;
            Assert.True(new ReauthorizeAction(uid).IsEnabled);
            Assert.True(new ReauthorizeMountAction(uid).IsEnabled);
            Arrange("Cmd offline", d => d.IsOnline = false);
            Assert.False(new ReauthorizeAction(uid).IsEnabled);
            Assert.False(new ReauthorizeMountAction(uid).IsEnabled);
        }

        [Fact]
        public void ResizeAsksHowFarTheDriveCanShrinkAndResizesIt()
        {
            var drive = Ui.CreateDrive("Cmd resize");
            var shrink = new ShrinkSizeController();
            Assert.True(ClosesByItself(() => shrink.ConfirmShrink(Ui.Mirror.GetObjectId(drive))));
            Assert.Equal(drive.Size, shrink.ShrinkSize.MaximumShrinkSize);

            var state = new ResizeTaskState { CloudPartUid = drive.Uid, DriveName = drive.Name, NewSize = 5UL << 30, NewCacheSize = 1UL << 30, WriteMapMaximumSize = ulong.MaxValue };
            drive = Ui.MirrorDrive("Cmd resize");
            Assert.True(TaskExtensions.StartTask(drive, Ui.Mirror, "Resize", state, false, drive));
            Ui.Sync();
            Assert.Equal(5UL << 30, Ui.ServedDrive("Cmd resize").Size);
        }

        [Fact]
        public void SetCacheSizeGivesTheDriveItsNewCache()
        {
            var drive = Ui.CreateDrive("Cmd cache size");
            var state = new SetCacheSizeTaskState { DriveName = drive.Name, NewCacheSize = 5UL << 30, WriteCacheFixed = true, WriteMapMaximumSize = 5UL << 30 };
            Assert.True(TaskExtensions.StartTask(drive, Ui.Mirror, "SetCacheSize", state, false, drive));
            Ui.Sync();
            var served = Ui.ServedDrive("Cmd cache size");
            Assert.Equal(5UL << 30, served.CacheSize);
            Assert.True(served.WriteCacheFixed);
        }

        /// <summary>Runs code that shows a dialog which closes by itself (a wait dialog); one still open after 10 s is closed, and fails the test.</summary>
        private static T ClosesByItself<T>(Func<T> show)
        {
            bool stuck = false;
            var watchdog = new System.Windows.Forms.Timer { Interval = 10000 };
            watchdog.Tick += (s, e) =>
            {
                stuck = true;
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    form.Close();
            };
            watchdog.Start();
            try { return show(); }
            finally
            {
                watchdog.Dispose();
                Assert.False(stuck, "the dialog did not close by itself");
            }
        }

        /// <summary>Types the word into the typed confirmation and presses OK.</summary>
        private static Action<Form> Type(string word) => form =>
        {
            Ui.Find<TextBox>(form, t => true).Text = word;
            Ui.Find<Button>(form, b => b.Text == "OK").PerformClick();
        };

        /// <summary>A drive (new unless there is one of this name) changed on the service as the service would have it.</summary>
        private static CloudDriveInfo Arrange(string name, Action<CloudDriveInfo> change)
        {
            if (Ui.ServedDrive(name) == null)
                Ui.CreateDrive(name);
            using (Ui.Served.UsingLockContext())
            {
                var drive = Ui.ServedDrive(name);
                change(drive);
                Ui.Served.Save(drive);
            }
            Ui.Sync();
            return Ui.MirrorDrive(name);
        }

        /// <summary>An encrypted drive created, detached and attached again: it waits for its key.</summary>
        private static CloudDriveInfo Locked(string name, byte[] key = null, string passphrase = null)
        {
            var uid = Ui.CreateDrive(name, key: key, passphrase: passphrase).Uid;
            var login = Ui.Served.GetParent<ProviderCredentialInfo>(Ui.Served.GetObjects<ProviderCloudDriveInfo>().Single(d => d.CloudPartUid == uid));
            var drives = Ui.Served.GetFirstObject<CloudDrivesInfo>();
            Ui.RunTask(drives, "Unmount", new UnmountTaskState { CloudPartUid = uid });
            Ui.RunTask(drives, "CreateCloudPart", new CreateCloudPartTaskState
            {
                ProviderUid = Ui.Served.GetParent<ProviderInfo>(login).ProviderUid, ProviderSecretUid = login.CredentialUid, CloudPartUid = uid,
                ProviderMetadataText = new LocalProviderMetadata().Serialize(),
            });
            return Ui.MirrorDrive(name);
        }

        private static CloudDriveInfo Unmountable(string name) => Arrange(name, d =>
        {
            d.MountState = CloudDriveInfo.MountStates.NotMounted;
            d.UnmountableReason = CloudDriveInfo.UnmountableReasons.NeedsRetry;
        });

        private static CloudDriveInfo Unauthorized(string name) => Arrange(name, d =>
        {
            d.MountState = CloudDriveInfo.MountStates.NotMounted;
            d.UnmountableReason = CloudDriveInfo.UnmountableReasons.Unauthorized;
            Ui.Served.Add(new NotAuthorizedInfo { Timestamp = DateTime.UtcNow, CloudDriveUid = d.Uid });
        });

        /// <summary>Where PromptUnlock goes on once its window has given the key or passphrase.</summary>
        private static void StartUnlock(CloudDriveInfo drive, UnlockTaskState state)
        {
            typeof(CloudDriveDataInfo).GetMethod("StartUnlock", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new CloudDriveDataInfo(drive), new object[] { state });
            Ui.Sync();
        }

        private static void AssertSignedIn(string name, string login)
        {
            Ui.Sync();
            var served = Ui.ServedDrive(name);
            Assert.Equal(CloudDriveInfo.MountStates.Mounted, served.MountState);
            Assert.Equal(login, served.CredentialName);
            Assert.DoesNotContain(Ui.Served.GetObjects<NotAuthorizedInfo>(), n => n.CloudDriveUid == served.Uid);
        }
    }
}
