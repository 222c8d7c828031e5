/*
 * Runs a Box OAuth2 authorization-code flow. StartOAuthAsync builds the authorize URL from the
 * "Box" settings and stores the code returned by the web flow. GetLoginResultAsync then packs that
 * code and the redirect URI into the secret. StartOAuthAsync has to finish first, otherwise Code
 * is still null.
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

namespace BoxLogin
{
    internal sealed class BoxLoginProvider : LoginProviderBase
    {
        private string Code;
        public override bool CanGenerateConnectionName { get => false; }

        public BoxLoginProvider(ProviderInfo Provider) : base(Provider)
        {
            return;
        }

        public async override Task StartOAuthAsync(CloudDriveUI.UI.Login.ILoadActions Actions)
        {
            string redirectUri = ProviderSettings.Settings["Box"].Value<string>("RedirectUri");
            string applicationId = ProviderSettings.Settings["Box"].Value<string>("ClientId");

            // Each query value is URL-encoded. A response_type of code asks for an authorization
            // code rather than a token.
            string url = string.Format(@"https://app.box.com/api/oauth2/authorize?client_id={0}&response_type={1}&redirect_uri={2}", HttpUtility.UrlEncode(applicationId), HttpUtility.UrlEncode("code"), HttpUtility.UrlEncode(redirectUri));

            this.Code = await Actions.PerformWebOAuth2Async(new Uri(url));
        }


        public override Task<LoginResult> GetLoginResultAsync()
        {
            // The redirect URI is read from the same setting used in the authorize request,
            // because OAuth2 requires the code exchange to present a matching value.
            string redirectUri = ProviderSettings.Settings["Box"].Value<string>("RedirectUri");

            LoginResult r = new LoginResult();

            r.Metadata = new BoxProviderMetadata();
            r.Secret = new BoxProviderSecret()
            {
                AuthorizationCode = this.Code,
                RedirectUri = redirectUri
            };

            return Task.FromResult(r);
        }
    }
}
