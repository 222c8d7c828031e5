using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveService.Cloud.Providers.Apis;
using CloudDriveService.Cloud.Providers.Apis.GoogleCloudStorage;
using Xunit;

namespace CloudDrive.Tests.Service
{
    [Collection("Provider APIs")]
    public class GoogleCloudStorageApiTests : ProviderApiTestBase
    {
        private readonly Objects _objects = new Objects(new Token("client", "secret", Redirect, new GoogleStorageProviderSecret { AuthorizationCode = "code" }));

        public GoogleCloudStorageApiTests()
        {
            Server.CreateBucket("bucket");
        }

        [Fact]
        public void InsertedObjectIsReadWholeAsARangeAndAsMetadata()
        {
            var data = Content(5000);
            _objects.Insert("bucket", "docs/a b.bin", new MemoryStream(data) { Position = 100 });
            Assert.Equal(data, Server.GetObject("bucket", "docs/a b.bin"));

            var whole = new MemoryStream();
            _objects.Get("bucket", "docs/a b.bin", whole);
            Assert.Equal(data, whole.ToArray());

            var part = new MemoryStream();
            _objects.Get("bucket", "docs/a b.bin", part, 10, 19);
            Assert.Equal(data.Skip(10).Take(10), part.ToArray());

            Assert.Equal("docs/a b.bin", _objects.GetMetadata("bucket", "docs/a b.bin").name);
        }

        [Fact]
        public void ListsGiveAllNamesFilesAndFoldersAcrossPages()
        {
            foreach (var name in new[] { "a.txt", "b.txt", "c.txt", "docs/d.txt", "docs/e.txt", "docs/sub/f.txt", "music/g.mp3" })
                _objects.Insert("bucket", name, new MemoryStream(Content(3)));
            Server.ListPageSize = 2;

            Assert.Equal(7, _objects.List("bucket").Count());
            Assert.Equal(new[] { "docs/d.txt", "docs/e.txt", "docs/sub/f.txt" }, _objects.List("bucket", "docs/"));
            Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, _objects.ListFiles("bucket"));
            Assert.Equal(new[] { "docs/d.txt", "docs/e.txt" }, _objects.ListFiles("bucket", "/docs"));
            Assert.Equal(new[] { "docs/", "music/" }, _objects.ListFolders("bucket"));
            Assert.Equal(new[] { "docs/sub/" }, _objects.ListFolders("bucket", "docs"));
            // Seven names at two a page.
            Assert.Equal(4, Server.Requests.Count(r => r.StartsWith("GET /storage/v1/b/bucket/o?") && !r.Contains("prefix") && !r.Contains("delimiter")));
        }

        [Fact]
        public void DeletedObjectIsGoneAndAMissingObjectIsAnError()
        {
            _objects.Insert("bucket", "a.txt", new MemoryStream(Content(3)));
            _objects.Delete("bucket", "a.txt");
            Assert.Null(Server.GetObject("bucket", "a.txt"));

            Assert.Equal(HttpStatusCode.NotFound, Assert.Throws<HttpProtocolException>(() => _objects.Delete("bucket", "a.txt")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Assert.Throws<HttpProtocolException>(() => _objects.GetMetadata("bucket", "a.txt")).StatusCode);
        }

        [Fact]
        public void ARefusedTokenIsRenewedOnceAndTheCallMadeAgain()
        {
            _objects.Insert("bucket", "a.txt", new MemoryStream(Content(3)));
            Server.RevokeAccessTokens();

            Assert.Equal("a.txt", _objects.GetMetadata("bucket", "a.txt").name);
            // The code, then one refresh.
            Assert.Equal(2, Count("POST /o/oauth2/token"));
            Assert.Equal(2, Count("GET /storage/v1/b/bucket/o/a.txt"));

            // Refused again after the renewal: the call gives up.
            Server.Fail(HttpStatusCode.Unauthorized, 2);
            Assert.Throws<SecurityException>(() => _objects.GetMetadata("bucket", "a.txt"));
            Assert.Equal(3, Count("POST /o/oauth2/token"));
        }
    }
}
