using System.IO;
using System.Net;
using CloudDriveService.Cloud.Providers.Apis;
using CloudDriveService.Cloud.Providers.Apis.MediaFire;
using Xunit;

namespace CloudDrive.Tests.Service
{
    [Collection("Provider APIs")]
    public class MediaFireApiTests : ProviderApiTestBase
    {
        private const string Email = "user@example.com";
        private const string Password = "pass word";

        public MediaFireApiTests()
        {
            MediaFireBase.AppId = "app-1";
            MediaFireBase.ApiKey = "api-key-1";
            Server.AddMediaFireApp("app-1", "api-key-1");
            Server.AddMediaFireUser(Email, Password);
        }

        private Token SignIn()
        {
            return new Token(new UserSession().GetSessionToken(Email, Password).session_token);
        }

        [Fact]
        public void SessionTokenIsGivenForTheSignedRequestAndRenewed()
        {
            string session = new UserSession().GetSessionToken(Email, Password).session_token;
            Assert.False(string.IsNullOrEmpty(session));

            string renewed = new UserSession().RenewSessionToken(session).session_token;
            Assert.NotEqual(session, renewed);
            Assert.NotNull(new User(new Token(renewed)).GetLimits());
            Assert.Equal(HttpStatusCode.Forbidden, Assert.Throws<HttpProtocolException>(() => new User(new Token(session)).GetLimits()).StatusCode);

            Assert.Equal(HttpStatusCode.Forbidden, Assert.Throws<HttpProtocolException>(() => new UserSession().GetSessionToken(Email, "wrong")).StatusCode);
            MediaFireBase.ApiKey = "another key";
            Assert.Equal(HttpStatusCode.Forbidden, Assert.Throws<HttpProtocolException>(() => new UserSession().GetSessionToken(Email, Password)).StatusCode);
        }

        [Fact]
        public void LimitsAreRead()
        {
            Server.MediaFireMaxUploadSize = 12345;
            var limits = new User(SignIn()).GetLimits().limits;
            Assert.Equal(12345, limits.max_upload_size);
            Assert.Equal(Server.MediaFireStorageLimit, limits.storage_limit);
        }

        [Fact]
        public void CheckedFileIsUploadedPolledAndKeptReplacedOrSkippedWhenThere()
        {
            var upload = new Upload(SignIn());
            Assert.Equal("no", upload.Check("a.txt").file_exists);

            var data = ProviderApiTestBase.Content(2000);
            var done = upload.Simple("a.txt", new MemoryStream(data));
            Assert.Equal(0, done.result);
            var polled = upload.PollUpload(done.key).doupload;
            Assert.Equal(99, polled.status);
            Assert.Equal("a.txt", polled.filename);
            Assert.Equal(data, Server.GetMediaFireFiles(null)["a.txt"]);

            var check = upload.Check("a.txt");
            Assert.Equal("yes", check.file_exists);
            Assert.Equal(polled.quickkey, check.duplicate_quickkey);

            upload.Simple("a.txt", new MemoryStream(Content(5)));
            Assert.Equal(Content(5), Server.GetMediaFireFiles(null)["a(1).txt"]);
            upload.Simple("a.txt", new MemoryStream(Content(6)), null, null, Upload.DuplicateActions.Replace);
            Assert.Equal(Content(6), Server.GetMediaFireFiles(null)["a.txt"]);
            upload.Simple("a.txt", new MemoryStream(Content(7)), null, null, Upload.DuplicateActions.Skip);
            Assert.Equal(Content(6), Server.GetMediaFireFiles(null)["a.txt"]);
            Assert.Equal(2, Server.GetMediaFireFiles("").Count);
        }

        [Fact]
        public void AServerErrorIsRetriedOnceExceptForTheUpload()
        {
            var upload = new Upload(SignIn());
            Server.Fail(HttpStatusCode.ServiceUnavailable);
            Assert.Equal("no", upload.Check("a.txt").file_exists);

            Server.Fail(HttpStatusCode.ServiceUnavailable);
            Assert.Equal(HttpStatusCode.ServiceUnavailable, Assert.Throws<HttpProtocolException>(() => upload.Simple("a.txt", new MemoryStream(Content(5)))).StatusCode);
        }
    }
}
