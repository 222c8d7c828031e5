using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveService.Cloud;
using CloudDriveService.Cloud.Providers.Apis;
using CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive;
using CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects;
using ProviderApis;
using Xunit;

namespace CloudDrive.Tests.Service
{
    [Collection("Provider APIs")]
    public class AmazonCloudDriveApiTests : ProviderApiTestBase
    {
        public AmazonCloudDriveApiTests()
        {
            // The endpoints are cached for all instances: each test starts without them.
            typeof(AmazonCloudDriveOAuthBase).GetField("_endpoints", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        private static Nodes NewNodes()
        {
            return new Nodes(new Token("client", "secret", Redirect, new AmazonCloudDriveProviderSecret { AuthorizationCode = "code" }));
        }

        [Fact]
        public void EndpointsAreLookedUpOnceForAllInstances()
        {
            var endpoints = NewNodes().Endpoints;
            Assert.Equal(Server.BaseAddress + "drive/v1/", endpoints.metadataUrl);
            Assert.Equal(Server.BaseAddress + "cdproxy/", endpoints.contentUrl);
            Assert.Same(endpoints, NewNodes().Endpoints);
            Assert.Equal(1, Count("GET /drive/v1/account/endpoint"));
        }

        [Fact]
        public void InstancesStartedTogetherLookTheEndpointsUpOnce()
        {
            Server.Delay = TimeSpan.FromMilliseconds(300);
            var start = new Barrier(2);
            var found = new Endpoints[2];
            var lookups = Enumerable.Range(0, 2).Select(i => new Thread(() =>
            {
                var nodes = NewNodes();
                start.SignalAndWait();
                found[i] = nodes.Endpoints;
            })).ToList();
            lookups.ForEach(t => t.Start());
            lookups.ForEach(t => t.Join());
            Assert.Same(found[0], found[1]);
            Assert.Equal(1, Count("GET /drive/v1/account/endpoint"));
        }

        [Fact]
        public void FolderAndFileAreCreatedReadRenamedAndDeleted()
        {
            var nodes = NewNodes();
            var folder = nodes.CreateFolder("Docs");
            Assert.Equal(Kinds.FOLDER, folder.kind);
            Assert.Equal(new[] { ProviderApiServer.AmazonRootId }, folder.parents);

            var data = Content(3000);
            var file = nodes.UploadContent("a.bin", new MemoryStream(data) { Position = 7 }, folder.id);
            Assert.Equal(Kinds.FILE, file.kind);
            Assert.Equal(3000UL, file.size);
            Assert.Equal(new[] { folder.id }, file.parents);
            Assert.Equal(data, Server.GetAmazonContent(file.id));

            var whole = new MemoryStream();
            nodes.GetContent(file.id, whole);
            Assert.Equal(data, whole.ToArray());
            var part = new MemoryStream();
            nodes.GetContent(file.id, 100, 199, part);
            Assert.Equal(data.Skip(100).Take(100), part.ToArray());

            var newer = Content(10, 3);
            Assert.Equal(10UL, nodes.OverwriteContent(file.id, "a.bin", new MemoryStream(newer)).size);
            Assert.Equal(newer, Server.GetAmazonContent(file.id));

            Assert.Equal("b.bin", nodes.Rename(file.id, "b.bin").name);
            Assert.Equal("b.bin", nodes.Get(file.id).name);

            nodes.Delete(folder.id);
            Assert.Equal(HttpStatusCode.NotFound, Assert.Throws<HttpProtocolException>(() => nodes.Get(file.id)).StatusCode);
        }

        [Fact]
        public void ListPagesThroughTheChildrenAndFilters()
        {
            var nodes = NewNodes();
            var folder = nodes.CreateFolder("Docs");
            nodes.CreateFolder("Music");
            for (int i = 0; i < 5; i++)
                nodes.UploadContent("f" + i + ".txt", new MemoryStream(Content(5)), folder.id);
            Server.ListPageSize = 2;

            Assert.Equal(Enumerable.Range(0, 5).Select(i => "f" + i + ".txt"), nodes.List(folder.id).Select(n => n.name));
            Assert.Equal(3, Count("GET /drive/v1/nodes/" + folder.id + "/children"));
            Assert.Equal(new[] { "Docs", "Music" }, nodes.List(null, "kind:FOLDER").Select(n => n.name));
            Assert.Equal(7, nodes.List().Count());
        }

        [Fact]
        public void ThrottledCallsWaitAndAreMadeAgain()
        {
            var nodes = NewNodes();
            var folder = nodes.CreateFolder("Docs");
            IoThread.Current = new IoThread(IoThread.IoThreadTypes.Read);
            try
            {
                // 429 without Retry-After: one second at the first failure (two at the second); a
                // 500 with Retry-After waits what it says.
                Server.Fail((HttpStatusCode)429);
                Server.Fail(HttpStatusCode.InternalServerError, 1, retryAfterSeconds: 1);
                var watch = Stopwatch.StartNew();
                Assert.Equal("Docs", nodes.Get(folder.id).name);
                Assert.InRange(watch.Elapsed.TotalSeconds, 1.9, 2.8);
                Assert.Equal(3, Count("GET /drive/v1/nodes/" + folder.id));
                Assert.Equal(TimeSpan.FromMilliseconds(200), IoThread.Current.Throttling.ReadDelay);
                Assert.Equal(TimeSpan.Zero, IoThread.Current.Throttling.WriteDelay);
            }
            finally
            {
                IoThread.Current = null;
            }

            // Other failures are not retried.
            Server.Fail(HttpStatusCode.BadGateway);
            Assert.Equal(HttpStatusCode.BadGateway, Assert.Throws<HttpProtocolException>(() => nodes.Get(folder.id)).StatusCode);
        }

        [Fact]
        public void ARefusedTokenIsRenewedOnceAndTheCallMadeAgain()
        {
            var nodes = NewNodes();
            var folder = nodes.CreateFolder("Docs");
            Server.RevokeAccessTokens();
            Assert.Equal("Docs", nodes.Get(folder.id).name);
            Assert.Equal(2, Count("POST /auth/o2/token"));
        }
    }
}
