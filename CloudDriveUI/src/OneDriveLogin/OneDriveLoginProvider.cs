/*
 * Signs in to a personal OneDrive. StartOAuthAsync sends the user to the login.live.com authorize
 * page with the three listed scopes and keeps the returned authorization code. GetLoginResultAsync
 * then packs that code and the redirect URI from the MicrosoftOneDrive settings into the provider
 * secret. No form input is read, and the result carries a null code if GetLoginResultAsync runs
 * before StartOAuthAsync has completed.
 */
using CloudDriveComm;
using CloudDriveComm.Info;
using static CloudDriveUI.UI.Login;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OneDriveLogin
{
    sealed class OneDriveLoginProvider : LoginProviderBase
    {
        /// <summary>
        /// Filled by StartOAuthAsync and passed on unchanged by GetLoginResultAsync.
        /// </summary>
        private string _AuthorizationCode;

        public override bool CanGenerateConnectionName
        {
            get { return false; }
        }

        public OneDriveLoginProvider(ProviderInfo Provider)
            : base(Provider)
        {
        }

        public async override Task StartOAuthAsync(ILoadActions Actions)
        {
            String RedirectUri = ProviderSettings.Settings["MicrosoftOneDrive"].Value<string>("RedirectUri");
            String ClientId = ProviderSettings.Settings["MicrosoftOneDrive"].Value<string>("ClientId");
            // Each value is URL-encoded, so the space-separated scope list reaches the server as
            // one parameter.
            String AuthorizeUri = String.Format(
                "https://login.live.com/oauth20_authorize.srf?client_id={0}&scope={1}&response_type={2}&redirect_uri={3}",
                System.Web.HttpUtility.UrlEncode(ClientId),
                System.Web.HttpUtility.UrlEncode("wl.signin wl.offline_access wl.skydrive_update"),
                System.Web.HttpUtility.UrlEncode("code"),
                System.Web.HttpUtility.UrlEncode(RedirectUri)
                );

            _AuthorizationCode = await Actions.PerformWebOAuth2Async(new Uri(AuthorizeUri));
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            // Read again from settings so that the secret carries the same redirect URI as the
            // authorize request.
            String RedirectUri = ProviderSettings.Settings["MicrosoftOneDrive"].Value<string>("RedirectUri");
            
            return Task.FromResult(
                new LoginResult()
                {
                    Metadata = new CloudDriveComm.Info.ProviderMetadata.MicrosoftOneDriveProviderMetadata(),
                    Secret = new CloudDriveComm.Info.ProviderSecret.MicrosoftOneDriveProviderSecret()
                    {
                        AuthorizationCode = _AuthorizationCode,
                        RedirectUri = RedirectUri,
                    }
                }
            );
        }
    }
}
