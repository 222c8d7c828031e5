using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.TaskStates;
using CloudDriveDialogs;
using CloudDriveUI.DataInfo;
using CloudDriveUI.Extensions.Tasks;
using Xunit;

namespace CloudDrive.Tests.UI
{
    /// <summary>
    /// The "new drive" panel (NewDriveDataInfo and the provider, login and stored-drive items under
    /// it): the provider list, and what a login and a drive stored under it offer. The create and
    /// attach windows and their logics are WPF types, which Mono can't load: those tests start the
    /// CreateCloudPart task with the state the logic's GetState builds, as the item's Create or
    /// Attach does once its window is confirmed.
    /// </summary>
    [Collection("UI")]
    public sealed class NewDriveTests : IDisposable
    {
        private const ulong GiB = 1UL << 30;
        private readonly List<string> _logins = new List<string>();

        private ProviderCredentialInfo Login(string name)
        {
            _logins.Add(name);
            Ui.Connect(name);
            Ui.Sync();
            return Ui.Mirror.GetObjects<ProviderCredentialInfo>().Single(c => c.Name == name);
        }

        /// <summary>A drive created under a new login and detached again: stored on the provider, attached nowhere.</summary>
        private ProviderCloudDriveInfo StoredDrive(string name)
        {
            _logins.Add(name + " login");
            var drive = Ui.CreateDrive(name);
            Ui.RunTask(Ui.Served.GetFirstObject<CloudDrivesInfo>(), "Unmount", new UnmountTaskState { CloudPartUid = drive.Uid });
            return Ui.Mirror.GetObjects<ProviderCloudDriveInfo>().Single(d => d.CloudPartUid == drive.Uid);
        }

        private static void ArrangeServed<T>(Func<T, bool> which, Action<T> arrange) where T : class, CoveUtil.OmniStore.IStorable
        {
            using (Ui.Served.UsingLockContext())
            {
                var item = Ui.Served.GetObjects<T>().Single(which);
                arrange(item);
                Ui.Served.Save(item);
            }
            Ui.Sync();
        }

        private static ProviderCredentialDataInfo LoginItem(ProviderCredentialInfo login)
        {
            return new ProviderCredentialDataInfo(login, new NewDriveDataInfo());
        }

        private static bool IsStored(Guid cloudPartUid)
        {
            return Ui.Served.GetObjects<ProviderCloudDriveInfo>().Any(d => d.CloudPartUid == cloudPartUid);
        }

        private static Action<Form> Press(string buttonName)
        {
            return form => Ui.Find<Button>(form, b => b.Name == buttonName).PerformClick();
        }

        private static Action<Form> Type(string text)
        {
            return form =>
            {
                Ui.Find<TextBox>(form, t => true).Text = text;
                Ui.Find<Button>(form, b => b.Text == "OK").PerformClick();
            };
        }

        public void Dispose()
        {
            Ui.Sync();
            var drives = Ui.Served.GetFirstObject<CloudDrivesInfo>();
            foreach (var drive in Ui.Served.GetObjects<CloudDriveInfo>().Where(d => _logins.Contains(d.CredentialName)).ToList())
                Ui.RunTask(drives, "Unmount", new UnmountTaskState { CloudPartUid = drive.Uid });
            foreach (var login in Ui.Served.GetObjects<ProviderCredentialInfo>().Where(c => _logins.Contains(c.Name)).ToList())
                Ui.RunTask(drives, "LogOut", new LogOutTaskState { ProviderCredentialUid = login.CredentialUid });
        }

        [Fact]
        public void TheProvidersListedAreTheServiceProvidersShownByDefault()
        {
            var served = Ui.Served.GetObjects<ProviderInfo>().Where(p => p.Visibility == ProviderInfo.ProviderVisibility.Default).Select(p => p.Name).OrderBy(n => n);
            Assert.Equal(served, new NewDriveDataInfo().Providers.Select(p => p.Name));
            Assert.Contains("FTP", served);
        }

        [Fact]
        public void ExperimentalProvidersAreListedOnlyWhenTheOptionShowsThemAndInvisibleOnesNever()
        {
            var experimental = new ProviderInfo { ProviderUid = Guid.NewGuid(), Name = "Experimental store", Visibility = ProviderInfo.ProviderVisibility.Experimental };
            var invisible = new ProviderInfo { ProviderUid = Guid.NewGuid(), Name = "Invisible store", Visibility = ProviderInfo.ProviderVisibility.Invisible };
            var ids = new[] { CloudDriveServiceStandIn.Service.Local.AddObject(experimental, Guid.Empty), CloudDriveServiceStandIn.Service.Local.AddObject(invisible, Guid.Empty) };
            var options = new OptionsDataInfo();
            try
            {
                Ui.Sync();
                var newDrive = new NewDriveDataInfo();
                Assert.DoesNotContain(newDrive.Providers, p => p.Name == "Experimental store" || p.Name == "Invisible store");

                options.ShowExperimentalProviders = true;
                Ui.Sync();
                Assert.Contains(newDrive.Providers, p => p.Name == "Experimental store");
                Assert.DoesNotContain(newDrive.Providers, p => p.Name == "Invisible store");
            }
            finally
            {
                options.ShowExperimentalProviders = false;
                foreach (var id in ids)
                    CloudDriveServiceStandIn.Service.Local.DeleteObject(id);
                Ui.Sync();
            }
        }

        [Fact]
        public void CreateStartsCreateCloudPartAndTheEncryptedDriveIsMountedOnTheService()
        {
            var login = Login("Create login");
            var provider = Ui.Mirror.GetParent<ProviderInfo>(login);
            var metadata = new LocalProviderMetadata
            {
                Name = "Created", ProviderUid = provider.ProviderUid, Size = 10 * GiB, BlockSize = 4096, ChunkSize = 10 << 20,
                ChecksumAlgorithm = ProviderMetadataBase.ChecksumAlgorithms.HkdfSha256, KeyType = ProviderMetadataBase.KeyTypes.Hkdf, HkdfSalt = new byte[128],
                EncryptionType = ProviderMetadataBase.EncryptionTypes.Passphrase, EncryptionAlgorithm = ProviderMetadataBase.EncryptionAlgorithms.Aes256CbcZeroIV,
                EncryptionPhraseIterations = 100000, EncryptionPhraseSalt = new byte[64],
            };
            var state = new CreateCloudPartTaskState
            {
                ProviderUid = provider.ProviderUid, ProviderSecretUid = login.CredentialUid, CloudPartUid = Guid.NewGuid(), CloudPartParentPath = @"C:\",
                Size = metadata.Size, CacheSize = GiB, WriteCacheFixed = true, WriteMapMaximumSize = GiB, FormatDrive = true,
                EncryptionKey = new byte[32], EncryptionKeyValidationIV = new byte[16], SaveEncryptionKey = false,
                ProviderMetadataText = metadata.Serialize(),
            };
            var drives = Ui.Mirror.GetObjects<CloudDrivesInfo>().Single();

            Assert.True(drives.StartTask(Ui.Mirror, "CreateCloudPart", state, false, drives));
            Ui.Sync();

            var drive = Ui.ServedDrive("Created");
            Assert.Equal(new object[] { 10 * GiB, GiB, true, ProviderMetadataBase.EncryptionTypes.Passphrase, CloudDriveInfo.MountStates.Mounted },
                new object[] { drive.Size, drive.CacheSize, drive.WriteCacheFixed, drive.EncryptionType, drive.MountState });
            Assert.False(Ui.Served.GetFirstObject<KeyBlob>(drive).ShouldPersist);
            Assert.NotNull(Ui.MirrorDrive("Created"));
            Assert.Empty(LoginItem(login).Drives);
        }

        [Fact]
        public void AttachStartsCreateCloudPartForADriveStoredUnderTheLogin()
        {
            var stored = StoredDrive("Stored");
            var login = Ui.Mirror.GetParent<ProviderCredentialInfo>(stored);
            var item = LoginItem(login).Drives.Single();
            Assert.Equal(stored.CloudPartUid, item.Item.CloudPartUid);

            var state = new CreateCloudPartTaskState
            {
                ProviderUid = Ui.Mirror.GetParent<ProviderInfo>(login).ProviderUid, ProviderSecretUid = login.CredentialUid,
                CloudPartUid = stored.CloudPartUid, Size = stored.Size, CloudPartParentPath = @"C:\",
                CacheSize = GiB, WriteMapMaximumSize = ulong.MaxValue, ForceAttach = stored.Attachment != null,
                ProviderMetadataText = new LocalProviderMetadata { Name = "Stored" }.Serialize(),
            };
            var drives = Ui.Mirror.GetObjects<CloudDrivesInfo>().Single();
            Assert.True(drives.StartTask(Ui.Mirror, "CreateCloudPart", state, false, drives));
            Ui.Sync();

            Assert.Equal(CloudDriveInfo.MountStates.Mounted, Ui.ServedDrive("Stored").MountState);
            Assert.Equal(Environment.MachineName, Ui.Served.GetObjects<ProviderCloudDriveInfo>().Single(d => d.CloudPartUid == stored.CloudPartUid).Attachment.ComputerName);
            Assert.Empty(LoginItem(login).Drives);
        }

        [Fact]
        public void AttachingADriveAttachedElsewhereTakesBothConfirmations()
        {
            var elsewhere = new AttachmentInfo { ComputerName = "OFFICE", AttachedAt = DateTime.UtcNow };
            bool attach = true;
            Ui.Answer(() => attach = AttachmentConfirmation.Show(elsewhere), Press("ButtonCancel"));
            Assert.False(attach);
            Ui.Answer(() => attach = AttachmentConfirmation.Show(elsewhere), Press("ButtonAttach"), Press("No"));
            Assert.False(attach);
            Ui.Answer(() => attach = AttachmentConfirmation.Show(elsewhere), Press("ButtonAttach"), Press("Yes"));
            Assert.True(attach);
        }

        [Fact]
        public void DeleteRemovesTheStoredDriveFromTheProvider()
        {
            var stored = StoredDrive("Deleted");
            var login = Ui.Mirror.GetParent<ProviderCredentialInfo>(stored);

            Ui.Answer(() => new ProviderCloudDriveDataInfo(stored, null).Delete(), Press("ButtonDelete"), Type("destroy"));
            Ui.Sync();

            Assert.False(IsStored(stored.CloudPartUid));
            Assert.Empty(LoginItem(login).Drives);
        }

        [Fact]
        public void DeleteKeepsTheDriveUnlessEveryConfirmationIsGiven()
        {
            var stored = StoredDrive("Kept");
            var item = new ProviderCloudDriveDataInfo(stored, null);

            Ui.Answer(item.Delete, Press("ButtonCancel"));
            Ui.Answer(item.Delete, Press("ButtonDelete"), Type("destroyed"));
            ArrangeServed<ProviderCloudDriveInfo>(d => d.CloudPartUid == stored.CloudPartUid, d => d.Attachment = new AttachmentInfo { ComputerName = "OFFICE" });
            Ui.Answer(item.Delete, Press("ButtonDelete"), Press("No"));
            Ui.Sync();

            Assert.True(IsStored(stored.CloudPartUid));
        }

        [Fact]
        public void LogOutRemovesTheLogin()
        {
            var login = Login("Leaving");
            var provider = new ProviderDataInfo(Ui.Mirror.GetParent<ProviderInfo>(login), null);

            LoginItem(login).LogOut();
            Ui.Sync();

            Assert.DoesNotContain(Ui.Served.GetObjects<ProviderCredentialInfo>(), c => c.CredentialUid == login.CredentialUid);
            Assert.DoesNotContain(provider.Credentials, c => c.Name == "Leaving");
        }

        [Fact]
        public void RefreshMakesAnInvalidLoginValidAgain()
        {
            var login = Login("Expired");
            ArrangeServed<ProviderCredentialInfo>(c => c.CredentialUid == login.CredentialUid, c => { c.IsValid = false; c.InvalidReason = "The token expired."; });
            var item = LoginItem(login);
            Assert.StartsWith("Can't connect to Local. The token expired.", item.Description);

            item.Refresh();
            Ui.Sync();

            Assert.True(Ui.Served.GetObjects<ProviderCredentialInfo>().Single(c => c.CredentialUid == login.CredentialUid).IsValid);
            Assert.StartsWith("Connected to Local", item.Description);
        }
    }
}
