using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.DataInfo;
using Xunit;

namespace CloudDrive.Tests.UI
{
    /// <summary>
    /// Logging in to a provider (ProviderDataInfo.Login) and the FTP login's folder browser
    /// (FtpFoldersDataInfo). The Login window, the login providers and their form logics are WPF
    /// types, which Mono can't load, so the tests start where the chain leaves them: the Connect
    /// task that the window's result is queued as, and the service call the folder browser makes.
    /// </summary>
    [Collection("UI")]
    public sealed class LoginTests
    {
        private static readonly Guid FtpProviderUid = new Guid("{96AE3042-6AF1-4ABF-BC39-E4957D9FA628}");

        /// <summary>The secret FtpLoginProviderLogic.GetState builds for an FTP login with a user name and password.</summary>
        private static FtpProviderSecret FtpSecret(int port, string password)
        {
            return new FtpProviderSecret
            {
                Host = "127.0.0.1",
                Port = port,
                Path = "",
                IsPassive = true,
                ConnectionType = FtpProviderSecret.ConnectionTypes.Ftp,
                EncryptionType = FtpProviderSecret.EncryptionTypes.Ftp,
                LoginType = FtpProviderSecret.LoginTypes.UserNamePassword,
                UserName = "user",
                Password = password,
                ConnectionName = "[FTP] 127.0.0.1 (user)",
            };
        }

        /// <summary>The Connect task that ProviderDataInfo.Login queues, on the drive list, for the Login window's result.</summary>
        private static Task<bool> QueueConnect(FtpProviderSecret secret)
        {
            var provider = Ui.Mirror.GetObjects<ProviderInfo>().Single(p => p.ProviderUid == FtpProviderUid);
            var drives = Ui.Mirror.GetObjects<CloudDrivesInfo>().Single();
            var target = CloudDriveUI.Extensions.Tasks.TaskExtensions.CreateTaskTarget(drives, Ui.Mirror, drives);
            return CloudDriveUI.Extensions.Tasks.TaskExtensions.EnqueueTaskAsync(target, Ui.Mirror, "Connect", new ConnectTaskState
            {
                ProviderMetadataText = new FtpProviderMetadata().Serialize(),
                ProviderSecretText = secret.Serialize(),
                ProviderUid = provider.ProviderUid,
                ProviderName = provider.Name,
                SecretName = secret.ConnectionName ?? secret.UserName,
            }, false);
        }

        private static void LogOut(string name)
        {
            foreach (var login in Ui.Served.GetObjects<ProviderCredentialInfo>().Where(c => c.Name == name).ToList())
                Ui.RunTask(Ui.Served.GetFirstObject<CloudDrivesInfo>(), "LogOut", new LogOutTaskState { ProviderCredentialUid = login.CredentialUid });
        }

        [Fact]
        public async Task LoginQueuesConnectAndTheLoginIsListedUnderItsProvider()
        {
            var secret = FtpSecret(21, "secret");
            var run = QueueConnect(secret);
            Ui.Sync();
            Assert.True(await run);

            var login = Ui.Served.GetObjects<ProviderCredentialInfo>().Single(c => c.Name == secret.ConnectionName);
            Assert.Equal(FtpProviderUid, Ui.Served.GetParent<ProviderInfo>(login).ProviderUid);
            var provider = Ui.Mirror.GetObjects<ProviderInfo>().Single(p => p.ProviderUid == FtpProviderUid);
            Assert.Contains(new ProviderDataInfo(provider, new NewDriveDataInfo()).Credentials, c => c.Name == secret.ConnectionName);
            LogOut(secret.ConnectionName);
        }

        [Fact]
        public async Task ConnectRefusedWhileAnotherRunsShowsTheErrorAndEndsTheWait()
        {
            var first = FtpSecret(21, "secret");
            var second = FtpSecret(21, "secret");
            second.UserName = "other";
            second.ConnectionName = "[FTP] 127.0.0.1 (other)";
            var runTime = CloudDriveServiceStandIn.Service.Local.Tasks.RunTime;
            CloudDriveServiceStandIn.Service.Local.Tasks.RunTime = TimeSpan.FromSeconds(2);
            try
            {
                var running = QueueConnect(first);
                Task<bool> refused = null;
                Ui.Answer(() => refused = QueueConnect(second), "OK");
                Assert.False(await refused);
                Ui.Sync();
                Assert.True(await running);
            }
            finally
            {
                CloudDriveServiceStandIn.Service.Local.Tasks.RunTime = runTime;
            }
            Assert.Contains(Ui.Served.GetObjects<ProviderCredentialInfo>(), c => c.Name == first.ConnectionName);
            Assert.DoesNotContain(Ui.Served.GetObjects<ProviderCredentialInfo>(), c => c.Name == second.ConnectionName);
            LogOut(first.ConnectionName);
        }

        [Fact]
        public void FtpFolderBrowserListsTheFoldersOfTheServer()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N")));
            try
            {
                Directory.CreateDirectory(Path.Combine(root.FullName, "backups", "2024"));
                Directory.CreateDirectory(Path.Combine(root.FullName, "CloudPart-5f0e"));
                File.WriteAllText(Path.Combine(root.FullName, "readme.txt"), "");
                using (var server = new FtpServer(root.FullName, "user", "secret"))
                {
                    var comm = Comm1.Create();
                    var top = comm.EnumerateFolders(FtpProviderUid, FtpSecret(server.Port, "secret").Serialize(), "");
                    Assert.Equal("/", top.CurrentFolder);
                    Assert.Equal(new[] { "CloudPart-5f0e/", "backups/", "readme.txt" },
                        top.Folders.Select(f => f.Name + (f.IsDirectory ? "/" : "")).OrderBy(n => n, StringComparer.Ordinal));

                    var inner = comm.EnumerateFolders(FtpProviderUid, FtpSecret(server.Port, "secret").Serialize(), "/backups");
                    Assert.Equal("/backups", inner.CurrentFolder);
                    Assert.Equal("2024", inner.Folders.Single(f => f.IsDirectory).Name);

                    Assert.ThrowsAny<WebException>(() => comm.EnumerateFolders(FtpProviderUid, FtpSecret(server.Port, "wrong").Serialize(), ""));
                }
            }
            finally
            {
                root.Delete(true);
            }
        }

        /// <summary>An FTP server on loopback for one test (Debian's python3-pyftpdlib), with one user.</summary>
        private sealed class FtpServer : IDisposable
        {
            private readonly Process _process;

            public FtpServer(string folder, string user, string password)
            {
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                _process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                    string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -d \"{1}\" -u {2} -P {3}", Port, folder, user, password))
                {
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                });
                _process.BeginErrorReadLine();
                _process.BeginOutputReadLine();
                var until = DateTime.UtcNow.AddSeconds(10);
                while (true)
                {
                    try
                    {
                        using (new TcpClient("127.0.0.1", Port))
                            return;
                    }
                    catch (SocketException)
                    {
                        if (DateTime.UtcNow > until || _process.HasExited)
                        {
                            Dispose();
                            throw new InvalidOperationException("The FTP server (Debian's python3-pyftpdlib) did not start.");
                        }
                        Thread.Sleep(100);
                    }
                }
            }

            public int Port { get; }

            public void Dispose()
            {
                if (!_process.HasExited)
                    _process.Kill();
                _process.WaitForExit();
                _process.Dispose();
            }
        }
    }
}
