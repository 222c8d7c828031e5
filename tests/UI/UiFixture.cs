using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveComm.Info.TaskStates;
using CloudDriveServiceStandIn;
using CoveUtil.OmniStore;
using Xunit;
using TaskStatus = CoveUtil.Tasks.Concurrent.Store.TaskStatus;

namespace CloudDrive.Tests.UI
{
    using Service = CloudDriveServiceStandIn.Service;

    /// <summary>
    /// The UI's tests share the program's static hub (CloudDriveUI.Main) and the in-process service
    /// stand-in behind it, so they run one at a time.
    /// </summary>
    [CollectionDefinition("UI")]
    public sealed class UiCollection : ICollectionFixture<UiFixture> { }

    public sealed class UiFixture
    {
        public UiFixture()
        {
            Service.Local.Tasks.RunTime = TimeSpan.FromMilliseconds(50);
            Ui.Sync();
        }
    }

    /// <summary>Helpers that arrange the service's store and wait for the UI's mirror of it.</summary>
    public static class Ui
    {
        public static Store Mirror => CloudDriveUI.Main.Store;
        public static Store Served => Service.Local.Store;

        /// <summary>Waits until no task runs on the service, then brings the mirror up to date.</summary>
        public static void Sync()
        {
            var until = DateTime.UtcNow.AddSeconds(10);
            while (Served.GetObjects<TaskStatus>().Any(s => s.TaskRunState == TaskStatus.TaskRunStates.Queued || s.TaskRunState == TaskStatus.TaskRunStates.Running))
            {
                Assert.True(DateTime.UtcNow < until, "a service task did not end");
                Thread.Sleep(10);
            }
            CloudDriveUI.Main.UpdateStore(false);
        }

        /// <summary>Starts a task on the service as the UI would, and waits for it to end.</summary>
        public static void RunTask(IStorable owner, string taskName, object state)
        {
            using (Served.UsingLockContext())
            {
                var instance = Served.GetObjects<CoveUtil.Tasks.Concurrent.Store.TaskInstance>(owner).Single(t => t.TaskName == taskName);
                Comm1.Create().StartTask(instance.TaskInstanceId, state, new Guid[0], true);
            }
            Sync();
        }

        /// <summary>A connection to the Local provider, made through the service's Connect task.</summary>
        public static ProviderCredentialInfo Connect(string name)
        {
            var provider = Served.GetObjects<ProviderInfo>().First(p => p.Name == "Local");
            RunTask(Served.GetFirstObject<CloudDrivesInfo>(), "Connect", new ConnectTaskState
            {
                ProviderUid = provider.ProviderUid,
                SecretName = name,
                ProviderSecretText = new LocalProviderSecret { UserName = name }.Serialize(),
            });
            return Served.GetObjects<ProviderCredentialInfo>().Single(c => c.Name == name);
        }

        /// <summary>
        /// A new formatted drive on a new Local connection, made through the service's CreateCloudPart
        /// task; encrypted when given a key, or a passphrase that the key is derived from as
        /// EncryptionCredentialsLogic.GetState derives it.
        /// </summary>
        public static CloudDriveInfo CreateDrive(string name, ulong size = 10UL << 30, byte[] key = null, string passphrase = null)
        {
            var credential = Connect(name + " login");
            var provider = Served.GetParent<ProviderInfo>(credential);
            var metadata = new LocalProviderMetadata { Name = name, Size = size, ChunkSize = 10 << 20, BlockSize = 4096 };
            if (key != null)
                metadata.EncryptionType = ProviderMetadataBase.EncryptionTypes.Key;
            if (passphrase != null)
            {
                metadata.EncryptionType = ProviderMetadataBase.EncryptionTypes.Passphrase;
                metadata.EncryptionPhraseSalt = new byte[64];
                metadata.EncryptionPhraseIterations = 1000;
                using (var kdf = new System.Security.Cryptography.Rfc2898DeriveBytes(passphrase, metadata.EncryptionPhraseSalt, metadata.EncryptionPhraseIterations))
                    key = kdf.GetBytes(32);
            }
            RunTask(Served.GetFirstObject<CloudDrivesInfo>(), "CreateCloudPart", new CreateCloudPartTaskState
            {
                ProviderUid = provider.ProviderUid,
                ProviderSecretUid = credential.CredentialUid,
                CloudPartUid = Guid.NewGuid(),
                ProviderMetadataText = metadata.Serialize(),
                Size = size,
                CacheSize = 1UL << 30,
                FormatDrive = true,
                EncryptionKey = key,
                EncryptionKeyValidationIV = key == null ? null : new byte[16],
            });
            return MirrorDrive(name);
        }

        public static CloudDriveInfo MirrorDrive(string name) => Mirror.GetObjects<CloudDriveInfo>().SingleOrDefault(d => d.Name == name);
        public static CloudDriveInfo ServedDrive(string name) => Served.GetObjects<CloudDriveInfo>().SingleOrDefault(d => d.Name == name);

        /// <summary>
        /// Runs code that shows modal Windows Forms dialogs (the task dialog stand-in, the program's
        /// own forms) and answers each dialog in turn: an answer is the text of the button to press,
        /// or an action on the form.
        /// </summary>
        public static void Answer(Action show, params object[] answers)
        {
            int next = 0, unexpected = 0;
            var answered = new System.Collections.Generic.HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && !answered.Contains(f));
                if (form == null)
                    return;
                answered.Add(form);
                if (next >= answers.Length)
                {
                    // A dialog nobody expected ends with its default button, so the test fails instead of hanging.
                    unexpected++;
                    form.BeginInvoke(new Action(() => form.AcceptButton?.PerformClick()));
                    return;
                }
                var answer = answers[next++];
                // Answered after this tick returns, so a dialog that the answer opens is answered by later ticks.
                form.BeginInvoke(new Action(() =>
                {
                    if (answer is Action<Form> act)
                        act(form);
                    else
                        Find<Button>(form, b => b.Text.Replace("&", "") == ((string)answer).Replace("&", "")).PerformClick();
                }));
            };
            timer.Start();
            try { show(); }
            finally { timer.Dispose(); }
            Assert.Equal(answers.Length, next);
            Assert.True(unexpected == 0, "an unexpected dialog was shown");
        }

        public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t && match(t))
                    return t;
                var inner = Find(c, match);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }
}
