/*
 * Builds the Amazon sign-in request for this provider and packages the resulting authorization
 * code as the login secret. StartOAuthAsync reads the client id and redirect URI from the
 * AmazonCloudDrive settings block, runs the web OAuth2 flow and stores the returned code in a
 * field. GetLoginResultAsync copies that code into the secret, so it must run after
 * StartOAuthAsync has completed.
 */
using static CloudDriveUI.UI.Login;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using CloudDriveComm;
using System.Web;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveComm.Info;

namespace AmazonCloudDriveLogin
{
    sealed class AmazonCloudDriveLoginProvider : LoginProviderBase
    {
        public AmazonCloudDriveLoginProvider(ProviderInfo Provider) : base(Provider)
        {
        }

        public override async Task StartOAuthAsync(ILoadActions Actions)
        {
            var RedirectUri = ProviderSettings.Settings["AmazonCloudDrive"].Value<string>("RedirectUri");
            var ClientId = ProviderSettings.Settings["AmazonCloudDrive"].Value<string>("ClientId");

            // Each query value is URL-encoded, so the space between the two requested scopes is
            // sent as a plus sign.
            var Url = $"https://www.amazon.com/ap/oa?client_id={HttpUtility.UrlEncode(ClientId)}&response_type={HttpUtility.UrlEncode("code")}&redirect_uri={HttpUtility.UrlEncode(RedirectUri)}&scope={HttpUtility.UrlEncode("clouddrive:read_other clouddrive:write")}";
            m_AuthorizationCode = await Actions.PerformWebOAuth2Async(new Uri(Url));
        }
        string m_AuthorizationCode;

        public override Task<LoginResult> GetLoginResultAsync()
        {
            // The redirect URI is read again rather than kept, so it matches the one sent during
            // sign-in only if the settings have not changed in between.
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

        public override bool CanGenerateConnectionName
        {
            get
            {
                return false;
            }
        }
    }
}
