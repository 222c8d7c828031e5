using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using App.Activation;
using App.Licensing;
using App.Licensing2;
using CloudDrive.Licensing;
using CloudDriveComm.Info;
using CloudDriveUI.My.Resources;
using TeldeToCloudClientLibrary.Comm.Info;
using Xunit;
using Kind = App.Licensing.LicenseDocument.LicenseKind;
using Status = App.Licensing.ResponseRecord.ResponseStatus;

namespace CloudDrive.Tests.UI
{
    /// <summary>
    /// The licence manager's jobs, through the licensing core and the hooks that UpdateCheckDataInfo
    /// installs (the dialog itself hosts a WPF element and does not load under Mono). The signing
    /// key is the code's placeholder, so every request ends at the signing step; no reply here is
    /// signed.
    /// </summary>
    [Collection("UI")]
    public class LicenceTests
    {
        private static ImageAppInfo App => LicenseProfileFactory.Create();

        private static Guid StoredId => Ui.Served.GetFirstObject<ActivationId>().Value;

        private static byte[] StoredBlob => Ui.Served.GetFirstObject<LicenseBlob>()?.Value;

        [Fact]
        public void StatusWithNoLicenceStoredShowsTheServiceActivationId()
        {
            ClearLicence();
            var info = ActivationBridge.GetActivationReader()(App);

            Assert.Null(ActivationBridge.GetLicenseReader()(App));
            Assert.Equal(StoredId, info.GetActivationId());
            Assert.False(info.GetIsFromCloud());
        }

        [Fact]
        public void TrialBarFollowsTheServiceUpdateCheck()
        {
            var check = Ui.Served.GetFirstObject<UpdateCheckInfo>();
            var (status, next) = (check.LastStatus, check.NextCheckTime);
            try
            {
                SetUpdateCheck(UpdateCheckInfo.Statuses.BeingChecked, DateTime.UtcNow.AddHours(36));
                Assert.Equal(Licensing3.LicenseStates.BeingChecked, CloudDriveUI.Main.Update.Status.Value.GetState());
                Assert.Matches(@"\(1[.,]49", CloudDriveUI.Main.Update.GetRetailLicenseText);

                SetUpdateCheck(UpdateCheckInfo.Statuses.UpdateAvailable, null);
                Assert.Equal(ResourceUI.LicenseDataInfo_TrialExpired, CloudDriveUI.Main.Update.GetRetailLicenseText);

                SetUpdateCheck(UpdateCheckInfo.Statuses.NotConnecting, null);
                Assert.Equal(Licensing3.LicenseStates.NotConnected, CloudDriveUI.Main.Update.Status.Value.GetState());
                Assert.Equal("", CloudDriveUI.Main.Update.GetRetailLicenseText);
            }
            finally { SetUpdateCheck(status, next); }
        }

        [Fact]
        public void ActivateSendsTheTypedIdAndStopsAtTheSigningStep()
        {
            ClearLicence();
            var id = Guid.NewGuid();
            var typed = new ActivationId2(new ActivationId2(id).ToString().ToLowerInvariant(), true);
            Assert.True(typed.IsValid);
            ActivationBridge.SetPlatformHost(typed);
            try
            {
                var request = RoundTrip(RequestBuilder.BuildRequest(App, Kind.Reactivate, false, true));
                Assert.Equal(id, request.ProductId);
                Assert.Equal(Kind.Reactivate, request.Kind);
                Assert.Contains(request.Records, r => r.Status == ItemKind.BaseCloudId && r.Owner == id.ToString());

                AssertStopsAtSigning(Kind.Reactivate);
            }
            finally { ActivationBridge.SetPlatformHost(null); }
        }

        [Theory]
        [InlineData("StartTrial")]
        [InlineData("TransferLicense")]
        [InlineData("DeactivateLicense")]
        public void TrialTransferAndDeactivateSendTheStoredIdAndStopAtTheSigningStep(string button)
        {
            var kind = (Kind)Enum.Parse(typeof(Kind), button);
            ClearLicence();
            // An earlier Activate click leaves its typed id behind (the dialog never clears it).
            ActivationBridge.SetPlatformHost(new ActivationId2(Guid.NewGuid()));
            try
            {
                var request = RoundTrip(RequestBuilder.BuildRequest(App, kind, false, true));
                Assert.Equal(StoredId, request.ProductId);
                Assert.Equal(kind, request.Kind);

                AssertStopsAtSigning(kind);
            }
            finally { ActivationBridge.SetPlatformHost(null); }
        }

        [Fact]
        public void OfflineResponseThatFailsItsSignatureIsRefusedAndNothingIsStored()
        {
            ClearLicence();
            var id = StoredId;
            var pasted = Convert.ToBase64String(Forged(Status.ValidationSuccessWithRefreshedTicket), Base64FormattingOptions.InsertLineBreaks);

            var response = new MemoryStream(Convert.FromBase64String(pasted));
            Assert.Throws<VerificationException>(() => new SecureSerializer<ResponseRecord>(new RsaPublicKey()).Decode(response));
            response.Seek(0, SeekOrigin.Begin);
            Assert.Throws<VerificationException>(() => ResponseReader.ApplyResponse(App, new LicenseDocument { Kind = Kind.Reactivate }, response));

            Ui.Sync();
            Assert.Null(StoredBlob);
            Assert.Equal(id, StoredId);
            Assert.Null(ActivationBridge.GetLicenseReader()(App));
        }

        [Fact]
        public void PurchaseLinkOpensTheSupportPageMarkedWhenLinkedToTheCloud()
        {
            Assert.Equal("https://vendor.example/buy/clouddrive", ActivationBridge.GetUriProvider()(App).ToString());

            var linked = new ConnectInfo { IsConnected = true };
            var linkedId = Ui.Served.Add(linked);
            try
            {
                Ui.Sync();
                Assert.Equal("https://vendor.example/buy/clouddrive?Cloud=True", ActivationBridge.GetUriProvider()(App).ToString());
            }
            finally
            {
                Ui.Served.Delete(linkedId);
                Ui.Sync();
            }
        }

        [Fact]
        public void TypedActivationIdIsChecked()
        {
            var shown = new ActivationId2(Guid.NewGuid()).ToString();
            var wrongCheck = shown.Substring(0, shown.Length - 3) + (shown[shown.Length - 3] == '0' ? "1" : "0") + shown.Substring(shown.Length - 2);

            Assert.True(new ActivationId2(shown, true).IsValid);
            Assert.True(new ActivationId2(" " + shown.Replace("-", "").ToLowerInvariant() + " ", true).IsValid);
            Assert.False(new ActivationId2(wrongCheck, true).IsValid);
            Assert.Throws<FormatException>(() => new ActivationId2(shown.Substring(0, shown.Length - 2), true));
        }

        [Fact]
        public void BridgeHooksKeepLicenceAndActivationIdInTheService()
        {
            var id = StoredId;
            var blob = Forged(Status.ValidationSuccessWithRefreshedTicket);
            try
            {
                ActivationBridge.GetLicenseWriter()(App, new MemoryStream(blob));
                ActivationBridge.GetActivationWriter()(App, Guid.Empty, true);
                Ui.Sync();
                Assert.Equal(blob, StoredBlob);
                Assert.Equal(Guid.Empty, StoredId);
                Assert.True(ActivationBridge.GetActivationReader()(App).GetIsFromCloud());

                // An unsigned blob is no licence: the dialog shows the Transfer panel for it.
                var read = Licensing3.ReadLicense(App, ActivationBridge.GetLicenseReader()(App), false);
                Assert.False(read.ExistingLicenseFound);
                Assert.Equal(Licensing3.LicenseLoadResult.LicenseActivatedAndTrialinformationWasInvalid, read.ExistingLicenseFoundResult);
                Assert.Throws<VerificationException>(() => Licensing3.ReadLicense(App, ActivationBridge.GetLicenseReader()(App), true));

                // An emptied blob (as after a transfer) reads as no licence stored.
                ActivationBridge.GetLicenseWriter()(App, new MemoryStream(0));
                Ui.Sync();
                Assert.Equal(Licensing3.LicenseLoadResult.IndicatedLicenseFileDidntExist, Licensing3.ReadLicense(App, ActivationBridge.GetLicenseReader()(App), false).ExistingLicenseFoundResult);
            }
            finally
            {
                ActivationBridge.GetActivationWriter()(App, id, false);
                ClearLicence();
            }
        }

        [Fact]
        public void RepliesThatFailTheirChecksLeaveTheStoredLicenceAlone()
        {
            var id = StoredId;
            var stored = new byte[] { 1, 2, 3 };
            ActivationBridge.GetLicenseWriter()(App, new MemoryStream(stored));
            try
            {
                var otherProduct = Forged(Status.ValidationFailureProductMismatch);
                var transferred = Forged(Status.Success);
                var otherFormat = (byte[])transferred.Clone();
                otherFormat[0] = 2;
                var truncated = new byte[100];
                Array.Copy(transferred, truncated, truncated.Length);

                // Signed, the first two would clear the stored licence and write a new activation id.
                Assert.Throws<VerificationException>(() => Apply(Kind.Reactivate, otherProduct));
                Assert.Throws<VerificationException>(() => Apply(Kind.TransferLicense, transferred));
                Assert.Throws<InvalidOperationException>(() => Apply(Kind.Reactivate, otherFormat));
                Assert.ThrowsAny<Exception>(() => Apply(Kind.Reactivate, truncated));
                foreach (var reply in new[] { otherProduct, transferred, otherFormat, truncated })
                    Assert.False(Licensing3.ReadLicense(App, new MemoryStream(reply), false).ExistingLicenseFound);

                Ui.Sync();
                Assert.Equal(stored, StoredBlob);
                Assert.Equal(id, StoredId);
            }
            finally { ClearLicence(); }
        }

        private static void Apply(Kind kind, byte[] reply) =>
            ResponseReader.ApplyResponse(App, new LicenseDocument { Kind = kind }, new MemoryStream(reply));

        /// <summary>
        /// Runs the request as the dialog's buttons do (ActivateAsync(true), results on the UI
        /// context) and checks that it failed in the signing step and stored nothing.
        /// </summary>
        private static void AssertStopsAtSigning(Kind kind)
        {
            var id = StoredId;
            Exception failed = null;
            bool completed = false;
            var client = new ActivationClient(App, kind);
            client.Failed += (s, e) => failed = e;
            client.Completed += (s, e) => completed = true;
            client.ActivateAsync(true);
            var until = DateTime.UtcNow.AddSeconds(30);
            while (failed == null && !completed && DateTime.UtcNow < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }

            Assert.False(completed);
            Assert.NotNull(failed);
            var frames = new StackTrace(failed).GetFrames().Select(f => f.GetMethod()).ToList();
            Assert.Contains(frames, m => m.Name == "FromXmlString" && m.DeclaringType == typeof(RSA));
            var thrownIn = frames.First(m => m.DeclaringType.Assembly == typeof(RsaPublicKey).Assembly);
            Assert.Equal("SecureSerializer`1.Encode", thrownIn.DeclaringType.Name + "." + thrownIn.Name);
            Ui.Sync();
            Assert.Null(StoredBlob);
            Assert.Equal(id, StoredId);
        }

        private static LicenseDocument RoundTrip(LicenseDocument request)
        {
            var data = new MemoryStream();
            request.Serialize(data);
            data.Seek(0, SeekOrigin.Begin);
            return new LicenseDocument().Deserialize(data);
        }

        /// <summary>
        /// A reply in the licence envelope (marker, IV, the record encrypted with the code's own
        /// AES key) whose signature is not the licence server's: random bytes.
        /// </summary>
        private static byte[] Forged(Status status)
        {
            var payload = new MemoryStream();
            new ResponseRecord { Status = status, ActivationId = Guid.NewGuid() }.Serialize(payload);
            var aes = Aes.Create();
            aes.Key = new RsaPublicKey().entropy;
            aes.GenerateIV();
            var envelope = new MemoryStream();
            envelope.Write(BitConverter.GetBytes(LicenseDefaults.FormatMarker), 0, 4);
            envelope.Write(aes.IV, 0, aes.IV.Length);
            using (var encrypted = new CryptoStream(new StreamWrapper(envelope), aes.CreateEncryptor(), CryptoStreamMode.Write))
            {
                encrypted.Write(BitConverter.GetBytes((int)payload.Length), 0, 4);
                encrypted.Write(payload.ToArray(), 0, (int)payload.Length);
            }
            var signature = new byte[512];
            new Random().NextBytes(signature);
            envelope.Write(signature, 0, signature.Length);
            return envelope.ToArray();
        }

        private static void ClearLicence()
        {
            var blob = Ui.Served.GetFirstObject<LicenseBlob>();
            if (blob != null)
                Ui.Served.Delete(Ui.Served.GetObjectId(blob));
            Ui.Sync();
        }

        private static void SetUpdateCheck(UpdateCheckInfo.Statuses status, DateTime? next)
        {
            using (Ui.Served.UsingLockContext())
            {
                var check = Ui.Served.GetFirstObject<UpdateCheckInfo>();
                check.LastStatus = status;
                check.NextCheckTime = next;
                Ui.Served.Save(check);
            }
            Ui.Sync();
        }
    }
}
