// Stand-in for the maker's CloudDriveComm library: the sign-in secrets handed to the service
// (CloudDriveComm.Info.ProviderSecret).
using Newtonsoft.Json;

namespace CloudDriveComm.Info.ProviderSecret
{
    /// <summary>
    /// What the service needs to sign in to a provider. The text from Serialize names the
    /// subclass, so Deserialize gives it back.
    /// </summary>
    public abstract class ProviderSecretBase
    {
        private static readonly JsonSerializerSettings TextSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        /// <summary>
        /// The name the connection is shown under when ConnectionName is not set.
        /// </summary>
        public string UserName { get; set; }
        public string ConnectionName { get; set; }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this, typeof(ProviderSecretBase), TextSettings);
        }

        public static ProviderSecretBase Deserialize(string text)
        {
            return JsonConvert.DeserializeObject<ProviderSecretBase>(text, TextSettings);
        }
    }

    /// <summary>
    /// An OAuth sign-in: the service trades the code for tokens at the redirect address it was
    /// issued for.
    /// </summary>
    public abstract class OAuthProviderSecretBase : ProviderSecretBase
    {
        public string AuthorizationCode { get; set; }
        public string RedirectUri { get; set; }
    }

    public sealed class AmazonCloudDriveProviderSecret : OAuthProviderSecretBase { }
    public sealed class BoxProviderSecret : OAuthProviderSecretBase { }
    public sealed class DropboxProviderSecret : OAuthProviderSecretBase { }
    public sealed class MicrosoftOneDriveProviderSecret : OAuthProviderSecretBase { }
    public sealed class MicrosoftOneDrive2ProviderSecret : OAuthProviderSecretBase { }

    public sealed class MicrosoftOneDriveBusinessProviderSecret : OAuthProviderSecretBase
    {
        public string Tenant { get; set; }
        public string SiteName { get; set; }
    }

    public sealed class GoogleDriveProviderSecret : OAuthProviderSecretBase
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }

    public sealed class GoogleStorageProviderSecret : OAuthProviderSecretBase
    {
        public enum BucketManagementTypes
        {
            ManageMyBuckets,
            UsingExistingBucket,
        }

        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public BucketManagementTypes BucketManagementType { get; set; }
        public string BucketName { get; set; }
        public string ProjectId { get; set; }
    }

    public sealed class AmazonS3ProviderSecret : ProviderSecretBase
    {
        public string AWSAccessKeyId { get; set; }
        public string AWSSecretAccessKey { get; set; }
        public string RegionEndpointSystemName { get; set; }
        public string CustomServiceUrl { get; set; }
        public string AuthenticationServiceName { get; set; }
        public string AuthenticationRegionName { get; set; }
    }

    public sealed class BackblazeB2ProviderSecret : ProviderSecretBase
    {
        public string ApplicationKeyId { get; set; }
        public string ApplicationKey { get; set; }
        public string BucketName { get; set; }
    }

    public sealed class FileShareProviderSecret : ProviderSecretBase
    {
        public string SharePath { get; set; }
        public string NetworkUserName { get; set; }
        public string NetworkPassword { get; set; }
    }

    public sealed class FtpProviderSecret : ProviderSecretBase
    {
        public enum ConnectionTypes
        {
            Ftp,
            Sftp,
        }

        public enum EncryptionTypes
        {
            Ftp,
            FtpSExplicit,
            FtpSImplicit,
        }

        public enum LoginTypes
        {
            Anonymous,
            UserNamePassword,
            ClientCertificate,
            SshPrivateKey,
            SshPrivateKeyNoLogin,
            SshCertificate,
            WindowsUserNamePasswordDomain,
        }

        public string Host { get; set; }
        public int? Port { get; set; }
        public string Path { get; set; }
        public bool IsPassive { get; set; }
        public int? DataPortMin { get; set; }
        public int? DataPortMax { get; set; }
        public bool IgnoreInvalidServerCertificate { get; set; }
        public ConnectionTypes ConnectionType { get; set; }
        public EncryptionTypes EncryptionType { get; set; }
        public LoginTypes LoginType { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
        public byte[] ClientCertificatePkcs12 { get; set; }
        public string ClientCertificatePassword { get; set; }
        public byte[] ClientPrivateKeyPkcs8 { get; set; }
        public string ClientPrivateKeyPassword { get; set; }
    }

    public sealed class LocalProviderSecret : ProviderSecretBase
    {
        public string DrivePath { get; set; }
    }

    public sealed class MediaFireProviderSecret : ProviderSecretBase
    {
        public string Password { get; set; }
    }

    public sealed class MicrosoftAzureStorageProviderSecret : ProviderSecretBase
    {
        public string AccessKey { get; set; }
    }

    public sealed class OpenDriveProviderSecret : ProviderSecretBase
    {
        public string Password { get; set; }
    }

    public sealed class RackspaceProviderSecret : ProviderSecretBase
    {
        public enum AuthenticationTypes
        {
            None,
            UserNameApiKey,
            UserNamePassword,
            Token,
        }

        public AuthenticationTypes AuthenticationType { get; set; }
        public string Password { get; set; }
        public string ApiKey { get; set; }
        public string TenantTokenId { get; set; }
        public string TenantId { get; set; }
        public string TenantName { get; set; }
        public string ContainerName { get; set; }
        public string EndpointRegion { get; set; }
    }
}
