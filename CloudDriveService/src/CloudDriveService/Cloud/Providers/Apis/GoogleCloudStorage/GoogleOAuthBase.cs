namespace CloudDriveService.Cloud.Providers.Apis.GoogleCloudStorage
{
    using CloudDriveComm.Info.ProviderSecret;
    using CloudDriveService.Cloud.Providers.Apis.Base.Parts.HttpApi;

    /// <summary>
    /// Google API calls, each sent with the token's bearer header and retried once after the
    /// token is renewed.
    /// </summary>
    internal abstract class GoogleOAuthBase : OAuth2HttpApiBase<GoogleStorageProviderSecret>
    {
        protected GoogleOAuthBase(Token token)
            : base(token)
        {
        }
    }
}
