using CloudDriveComm.Info.ProviderSecret;
using CloudDriveService.Cloud.Providers.Apis.Base.Parts.Token;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive
{
    /// <summary>
    /// Token for this provider; only the address that issues and refreshes it is its own.
    /// </summary>
    internal sealed class Token : OAuth2TokenBase<AmazonCloudDriveProviderSecret>
    {
        public Token(string clientId, string clientSecret, string redirectUrl, AmazonCloudDriveProviderSecret secret)
            : base(clientId, clientSecret, redirectUrl, secret)
        {
        }

        protected override string TokenUrl
        {
            get { return "https://api.amazon.com/auth/o2/token"; }
        }
    }
}
