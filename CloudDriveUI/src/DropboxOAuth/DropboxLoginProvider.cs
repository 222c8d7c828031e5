/*
 * Obtains a Dropbox OAuth2 authorization code and stores the outcome in Credentials. It tries a
 * local flow first and, if that throws, falls back to a web flow. GetLoginResultAsync then copies
 * the code and redirect URI from Credentials into the secret, so StartOAuthAsync has to finish
 * before it is called.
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
using static CloudDriveUI.UI.Parts.Login.OAuth2Local;
using CloudDriveUI.UI.Parts.Login;

namespace DropboxOAuth
{
    internal sealed class DropboxLoginProvider : LoginProviderBase
    {
        ConnectResponse Credentials;

        public override bool CanGenerateConnectionName { get => false; }

        public DropboxLoginProvider(ProviderInfo Provider) : base(Provider)
        {
            return;
        }

        public async override Task StartOAuthAsync(CloudDriveUI.UI.Login.ILoadActions Actions)
        {
            string redirectUri = ProviderSettings.Settings["Dropbox"].Value<string>("RedirectUri");
            string applicationId = ProviderSettings.Settings["Dropbox"].Value<string>("ClientId");

            // The base URL carries no redirect_uri here. That parameter is added only for the web
            // flow below.
            string url = string.Format(@"https://www.dropbox.com/1/oauth2/authorize?client_id={0}&response_type={1}", HttpUtility.UrlEncode(applicationId), HttpUtility.UrlEncode("code"));

            // Any exception from the local flow is swallowed, and control falls through to the web
            // flow.
            try
            {
                Credentials = await Actions.PerformLocalOAuth2Async(new Uri(url), false);
                return;
            }
            catch (Exception)
            {
                // Fall back to the web-based flow.
            }

            // For example, a ClientId of abc gives ...authorize?client_id=abc&response_type=code,
            // followed by &redirect_uri= and the encoded setting.
            url += string.Format("&redirect_uri={0}", HttpUtility.UrlEncode(redirectUri));
            // A new ConnectResponse is created on this path, and only its Code is set here.
            Credentials = new ConnectResponse();
            string code = await Actions.PerformWebOAuth2Async(new Uri(url));
            Credentials.Code = code;
        }


        public override Task<LoginResult> GetLoginResultAsync()
        {
            LoginResult r = new LoginResult();

            r.Metadata = new DropboxProviderMetadata();
            r.Secret = new DropboxProviderSecret()
            {
                AuthorizationCode = Credentials.Code,
                RedirectUri = Credentials.RedirectUri
            };

            return Task.FromResult(r);
        }
    }
}
