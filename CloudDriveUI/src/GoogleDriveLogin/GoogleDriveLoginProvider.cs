/*
 * Logs in to Google Drive through a local OAuth2 authorization-code flow with the full Drive
 * scope. The client credentials come from user settings when both ClientId and ClientSecret there
 * are strings. Otherwise they come from the "GoogleDrive" configuration, using one entry drawn at
 * random when it holds a "Pool" array. The choice is cached so that StartOAuthAsync and
 * GetLoginResultAsync use the same client. StartOAuthAsync clears that cache, and it must run
 * first so connectResponse holds the code.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using CoveUtil;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using static CloudDriveUI.UI.Parts.Login.OAuth2Local;

namespace GoogleDriveLogin
{
    internal sealed class GoogleDriveLoginProvider : LoginProviderBase
    {
        private SecureRandom randomGenerator;
        /// <summary>
        /// Cached configuration choice; null means the next read of SelectedSettings picks again.
        /// </summary>
        private JToken loginSettings;
        private ConnectResponse connectResponse;

        private JToken SelectedSettings
        {
            get
            {
                JToken selectedSettings;

                // If properites where defied in the UI settings, use that.
                if (CloudDriveComm.ProviderSettings.UserSettings["GoogleDrive"]["ClientId"] != null &&
                    CloudDriveComm.ProviderSettings.UserSettings["GoogleDrive"]["ClientId"].Type == JTokenType.String &&
                    CloudDriveComm.ProviderSettings.UserSettings["GoogleDrive"]["ClientSecret"] != null &&
                    CloudDriveComm.ProviderSettings.UserSettings["GoogleDrive"]["ClientSecret"].Type == JTokenType.String)
                {
                    selectedSettings = CloudDriveComm.ProviderSettings.UserSettings["GoogleDrive"];
                }
                else
                {
                    // Use a random setting each time.
                    if (this.loginSettings == null)
                    {
                        var configSettings = CloudDriveComm.ProviderSettings.Settings["GoogleDrive"];
                        if (configSettings["Pool"] is JArray)
                        {
                            var pool = (JArray)configSettings["Pool"];
                            // The index is drawn by randomGenerator with pool.Count as its bound,
                            // and the chosen entry is cached until the next StartOAuthAsync.
                            int index = this.randomGenerator.Next(pool.Count);
                            this.loginSettings = pool[index];
                        }else{
                            // Without a Pool array, the "GoogleDrive" settings object itself
                            // supplies ClientId and ClientSecret.
                            this.loginSettings = configSettings;
                        }
                    }

                    selectedSettings = this.loginSettings;
                }

                return selectedSettings;
            }
        }


        public GoogleDriveLoginProvider(CloudDriveComm.Info.ProviderInfo Provider)
            : base(Provider)
        {
            this.randomGenerator = new SecureRandom();
        }

        public override bool CanGenerateConnectionName
        {
            get
            {
                // GetLoginResultAsync sets no ConnectionName for Google Drive.
                return false;
            }
        }

        public async override Task StartOAuthAsync(CloudDriveUI.UI.Login.ILoadActions loadActions)
        {
            

                // Clearing the cache lets each new authorization draw a fresh pool entry. The draw
                // happens on the next line, and GetLoginResultAsync then reuses that same entry.
                this.loginSettings = null;
                string id = this.SelectedSettings.Value<string>("ClientId");
                string url = string.Format("https://accounts.google.com/o/oauth2/auth?access_type=offline&client_id={0}&response_type={1}&scope={2}", HttpUtility.UrlEncode(id), HttpUtility.UrlEncode("code"), HttpUtility.UrlEncode("https://www.googleapis.com/auth/drive"));
                this.connectResponse = await loadActions.PerformLocalOAuth2Async(new Uri(url), true);


        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            
                // Client ID and secret.
                string id = this.SelectedSettings.Value<string>("ClientId");
                string secret = this.SelectedSettings.Value<string>("ClientSecret");
            

            var metadata = new CloudDriveComm.Info.ProviderMetadata.GoogleDriveProviderMetadata();

            var secretInfo = new CloudDriveComm.Info.ProviderSecret.GoogleDriveProviderSecret();
                // Throws NullReferenceException unless StartOAuthAsync has completed. The code was
                // issued for the client id read above, so both must come from the same cached
                // entry.
                secretInfo.AuthorizationCode = this.connectResponse.Code;
                secretInfo.RedirectUri = this.connectResponse.RedirectUri;
                secretInfo.ClientId = id;
                secretInfo.ClientSecret = secret;

            var result = new LoginResult();
            result.Metadata = metadata;
            result.Secret = secretInfo;
            return Task.FromResult(result);

        }
    }
}
