using System.Threading.Tasks;
using CloudDriveComm;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;

namespace AmazonCloudDriveOAuthLogin
{
    sealed partial class AmazonCloudDriveOAuthLoginProvider
    {
        /// <summary>
        /// Builds the secret from the code of the browser step, with the redirect URI read from the
        /// same settings entry that the sign-in request used.
        /// </summary>
        public override Task<LoginResult> GetLoginResultAsync()
        {
            var RedirectUri = ProviderSettings.Settings["AmazonCloudDrive"].Value<string>("RedirectUri");

            return Task.FromResult(new LoginResult()
            {
                Secret = new AmazonCloudDriveProviderSecret()
                {
                    AuthorizationCode = m_AuthorizationCode,
                    RedirectUri = RedirectUri,
                },
                Metadata = new AmazonCloudDriveProviderMetadata()
            });
        }
    }
}
