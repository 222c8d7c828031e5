using System.Net;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveService.Cloud.Providers.Apis;
using CloudDriveService.Cloud.Providers.Apis.OpenDrive;
using Xunit;

namespace CloudDrive.Tests.Service
{
    [Collection("Provider APIs")]
    public class OpenDriveApiTests : ProviderApiTestBase
    {
        /// <summary>
        /// The OpenDrive client takes any OAuth sign-in (a code and its redirect address).
        /// </summary>
        private sealed class OAuthSecret : OAuthProviderSecretBase
        {
        }

        private readonly Files _files = new Files(new Token("client", "secret", Redirect, new OAuthSecret { AuthorizationCode = "code" }));

        [Fact]
        public void IdIsFoundByPathAndInfoRead()
        {
            string id = Server.AddOpenDriveFile("/Docs/a.txt", Content(42));
            Assert.Equal(id, _files.GetFileIdByPath("/Docs/a.txt"));
            var info = _files.GetFileInfo(id);
            Assert.Equal(id, info.Id);
            Assert.Equal("a.txt", info.Name);
            Assert.Equal(42, info.Size);
        }

        [Fact]
        public void AMissingFileGivesNull()
        {
            Assert.Null(_files.GetFileIdByPath("/Docs/none.txt"));
            Assert.Null(_files.GetFileInfo("file-999"));
        }

        [Fact]
        public void FileIsMovedAndCopiedIntoTheDestinationFolder()
        {
            string a = Server.AddOpenDriveFile("/Docs/a.txt", Content(3));
            string b = Server.AddOpenDriveFile("/Docs/b.txt", Content(4));
            string archive = Server.AddOpenDriveFolder("/Archive");

            Assert.Equal(a, _files.MoveFile(a, archive));
            Assert.Equal("/Archive/a.txt", Server.GetOpenDrivePath(a));

            string copy = _files.CopyFile(b, archive, false);
            Assert.NotEqual(b, copy);
            Assert.Equal("/Archive/b.txt", Server.GetOpenDrivePath(copy));
            Assert.Equal("/Docs/b.txt", Server.GetOpenDrivePath(b));

            Assert.Equal(HttpStatusCode.Conflict, Assert.Throws<HttpProtocolException>(() => _files.CopyFile(b, archive, false)).StatusCode);
            string replacing = _files.CopyFile(b, archive, true);
            Assert.Equal("/Archive/b.txt", Server.GetOpenDrivePath(replacing));
            Assert.Null(Server.GetOpenDrivePath(copy));
        }

        [Fact]
        public void FileIsTrashedThenRemoved()
        {
            string id = Server.AddOpenDriveFile("/Docs/a.txt", Content(3));
            _files.TrashFile(id);
            Assert.Equal("/Docs/a.txt (trashed)", Server.GetOpenDrivePath(id));
            _files.RemoveFile(id);
            Assert.Null(Server.GetOpenDrivePath(id));

            Assert.Equal(HttpStatusCode.NotFound, Assert.Throws<HttpProtocolException>(() => _files.TrashFile(id)).StatusCode);
        }

        [Fact]
        public void ARefusedTokenIsRenewedOnceAndTheCallMadeAgain()
        {
            string id = Server.AddOpenDriveFile("/Docs/a.txt", Content(3));
            Assert.Equal(id, _files.GetFileIdByPath("/Docs/a.txt"));
            Server.RevokeAccessTokens();
            Assert.Equal("a.txt", _files.GetFileInfo(id).Name);
            Assert.Equal(2, Count("POST /api/v1/oauth2/token"));
        }
    }
}
