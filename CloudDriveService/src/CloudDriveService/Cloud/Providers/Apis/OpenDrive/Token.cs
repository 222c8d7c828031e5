namespace CloudDriveService.Cloud.Providers.Apis.OpenDrive
{
    using CloudDriveComm.Info.ProviderSecret;
    using CloudDriveService.Cloud.Providers.Apis.Base.Parts.Token;

    /// <summary>
    /// Token for this provider; only the address that issues and refreshes it is its own.
    /// </summary>
    internal sealed class Token : OAuth2TokenBase<OAuthProviderSecretBase>
    {
        public Token(string clientId, string clientSecret, string redirectUrl, OAuthProviderSecretBase secret)
            : base(clientId, clientSecret, redirectUrl, secret)
        {
        }

        protected override string TokenUrl
        {
            get { return "https://dev.opendrive.com/api/v1/oauth2/token"; }
        }
    }
}
