/*
 * Logs in to Google Cloud Storage through a local OAuth2 authorization-code flow. StartOAuthAsync
 * builds the Google authorization URL from the configured client id with the full-control storage
 * scope and keeps the returned code and redirect URI. GetLoginResultAsync checks the bucket or
 * project input, reads the client id and secret, and puts the code, redirect URI and bucket choice
 * into the secret. StartOAuthAsync must finish first, because connectResponse stays null until
 * then. The control must also have been created through LoginUIControl.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using static CloudDriveUI.UI.Parts.Login.OAuth2Local;
using CloudDriveUI.UI.Providers.Login.GoogleCloudStorage;

namespace GoogleCloudStorageLogin
{
    internal sealed class GoogleCloudStorageLoginProvider : LoginProviderBase
    {
        private LoginProviderUI loginUIControl;
        /// <summary>
        /// Holds the authorization code and redirect URI from StartOAuthAsync.
        /// </summary>
        private ConnectResponse connectResponse;

        public GoogleCloudStorageLoginProvider(CloudDriveComm.Info.ProviderInfo Provider)
            : base(Provider)
        {
        }

        public override bool CanGenerateConnectionName
        {
            get
            {
                return true;
            }
        }

        public override System.Windows.Controls.UserControl LoginUIControl
        {
            get
            {
                if (this.loginUIControl == null)
                {
                    this.loginUIControl = new LoginProviderUI();
                }
                return this.loginUIControl;
            }
        }

        async public override Task StartOAuthAsync(CloudDriveUI.UI.Login.ILoadActions loadActions)
        {

                // The client id comes from the "GoogleStorage" provider settings, the same entry
                // GetLoginResultAsync reads again later.
                string id = CloudDriveComm.ProviderSettings.Settings["GoogleStorage"].Value<string>("ClientId");
                // Each query value is URL-encoded. access_type=offline asks Google for a refresh
                // token along with the code.
                string url = string.Format("https://accounts.google.com/o/oauth2/auth?access_type=offline&client_id={0}&response_type={1}&scope={2}", HttpUtility.UrlEncode(id), HttpUtility.UrlEncode("code"), HttpUtility.UrlEncode("https://www.googleapis.com/auth/devstorage.full_control"));
                this.connectResponse = await loadActions.PerformLocalOAuth2Async(new Uri(url), true);
            
        }

        public override Task LoadCredentialsFromPreviousMountStateAsync(Dictionary<string, string> secretValues)
        {
            ((LoginProviderUI)LoginUIControl).InitializeCredentialValues(secretValues);
            return Task.FromResult(false);
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            string id;
            string secret;
            
                // IsChecked is a nullable bool, and .Value throws if it is null. An existing
                // bucket needs a bucket name; otherwise a project id is needed. Whitespace-only
                // input counts as empty.
                if (this.loginUIControl.RadioButtonExistingBucket.IsChecked.Value)
                {
                    if (string.IsNullOrWhiteSpace(this.loginUIControl.TextBoxBucketName.Text))
                        throw new ApplicationException(CloudDriveUI.My.Resources.ResourceUI.Login_EnterGoogleCloudStorageBucket);
                }
                else if (string.IsNullOrWhiteSpace(this.loginUIControl.TextBoxProjectId.Text))
                    throw new ApplicationException(CloudDriveUI.My.Resources.ResourceUI.Login_EnterGoogleCloudStorageProjectId);
                JToken selectedSettings = CloudDriveComm.ProviderSettings.Settings["GoogleStorage"];
                id = selectedSettings.Value<string>("ClientId");
                secret = selectedSettings.Value<string>("ClientSecret");

            // The metadata stays empty; everything needed for the connection goes into the secret.
            var metadata = new CloudDriveComm.Info.ProviderMetadata.GoogleStorageProviderMetadata();

            var secretInfo = new CloudDriveComm.Info.ProviderSecret.GoogleStorageProviderSecret();
                // Security information.
                secretInfo.AuthorizationCode = this.connectResponse.Code;
                secretInfo.RedirectUri = this.connectResponse.RedirectUri;
                secretInfo.ClientId = id;
                secretInfo.ClientSecret = secret;
                // Bucket information.
                if (this.loginUIControl.RadioButtonExistingBucket.IsChecked.Value)
                {
                    secretInfo.BucketManagementType = CloudDriveComm.Info.ProviderSecret.GoogleStorageProviderSecret.BucketManagementTypes.UsingExistingBucket;
                    // The trimmed bucket name is stored and also fills placeholder {0} of the
                    // resource text that becomes UserName.
                    secretInfo.BucketName = this.loginUIControl.TextBoxBucketName.Text.Trim();
                    secretInfo.UserName = string.Format(CloudDriveUI.My.Resources.ResourceUI.Login_GoogleCloudStorageBucket, secretInfo.BucketName);
                }
                else
                {
                    // With no existing bucket chosen, the trimmed project id is stored instead,
                    // and UserName is formatted from it the same way.
                    secretInfo.BucketManagementType = CloudDriveComm.Info.ProviderSecret.GoogleStorageProviderSecret.BucketManagementTypes.ManageMyBuckets;
                    secretInfo.ProjectId = this.loginUIControl.TextBoxProjectId.Text.Trim();
                    secretInfo.UserName = string.Format(CloudDriveUI.My.Resources.ResourceUI.Login_GoogleCloudStorageProjectId, secretInfo.ProjectId);
                }

            var result = new LoginResult();
            result.Metadata = metadata;
            result.Secret = secretInfo;
            return Task.FromResult(result);

        }
    }
}
