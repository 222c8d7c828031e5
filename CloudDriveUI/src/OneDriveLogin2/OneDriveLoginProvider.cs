/*
 * Runs a OneDrive OAuth2 authorization-code flow. StartOAuthAsync builds the authorize URL from
 * the "MicrosoftOneDrive" settings, including the requested scopes, and stores the code returned
 * by the web flow. GetLoginResultAsync packs that code and the redirect URI into the secret.
 * StartOAuthAsync has to finish first, otherwise Code is still null.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;

namespace OneDriveLogin2
{
    internal sealed class OneDriveLoginProvider : LoginProviderBase
    {
        private string Code;
        public override bool CanGenerateConnectionName { get => false; }

        public OneDriveLoginProvider(ProviderInfo Provider) : base(Provider)
        {
            return;
        }

        public async override Task StartOAuthAsync(CloudDriveUI.UI.Login.ILoadActions Actions)
        {
            string redirectUri = ProviderSettings.Settings["MicrosoftOneDrive"].Value<string>("RedirectUri");
            string applicationId = ProviderSettings.Settings["MicrosoftOneDrive"].Value<string>("ClientId");

            // The three scopes are sent as one space-separated value. UrlEncode turns each space
            // into a plus sign, so the parameter reads
            // wl.signin+wl.offline_access+onedrive.appfolder.
            string url = string.Format(@"https://login.live.com/oauth20_authorize.srf?client_id={0}&scope={1}&response_type={2}&redirect_uri={3}", 
                HttpUtility.UrlEncode(applicationId), HttpUtility.UrlEncode("wl.signin wl.offline_access onedrive.appfolder"),
                HttpUtility.UrlEncode("code"), HttpUtility.UrlEncode(redirectUri));

            // The code returned by the web flow is kept in Code for GetLoginResultAsync to read.
            this.Code = await Actions.PerformWebOAuth2Async(new Uri(url));
        }


        public override Task<LoginResult> GetLoginResultAsync()
        {
            // The same setting used in the authorize request is read again, because OAuth2
            // requires the code exchange to present a matching redirect URI.
            string redirectUri = ProviderSettings.Settings["MicrosoftOneDrive"].Value<string>("RedirectUri");

            LoginResult r = new LoginResult();

            r.Metadata = new MicrosoftOneDrive2ProviderMetadata();
            r.Secret = new MicrosoftOneDrive2ProviderSecret()
            {
                AuthorizationCode = this.Code,
                RedirectUri = redirectUri
            };

            return Task.FromResult(r);
        }
    }
}
