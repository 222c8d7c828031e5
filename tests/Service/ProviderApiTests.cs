using System;
using System.IO;
using System.Linq;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveService.Cloud.Providers.Apis.Base.Parts.HttpApi;
using ProviderApis;
using Xunit;

namespace CloudDrive.Tests.Service
{
    /// <summary>
    /// Each test gets its own loopback server, and every client request goes to it (the host
    /// setting is static, so the provider tests share one collection and run one at a time).
    /// </summary>
    public abstract class ProviderApiTestBase : IDisposable
    {
        internal const string Redirect = "http://localhost/redirect";
        internal readonly ProviderApiServer Server = new ProviderApiServer();

        protected ProviderApiTestBase()
        {
            HttpApiBase.HostOverride = Server.BaseAddress;
        }

        public void Dispose()
        {
            HttpApiBase.HostOverride = null;
            Server.Dispose();
        }

        internal static byte[] Content(int length, int seed = 1)
        {
            return Enumerable.Range(0, length).Select(i => (byte)(i * seed + seed)).ToArray();
        }

        internal int Count(string request)
        {
            return Server.Requests.Count(r => r.StartsWith(request, StringComparison.Ordinal));
        }
    }

    [CollectionDefinition("Provider APIs", DisableParallelization = true)]
    public class ProviderApiCollection
    {
    }
}
