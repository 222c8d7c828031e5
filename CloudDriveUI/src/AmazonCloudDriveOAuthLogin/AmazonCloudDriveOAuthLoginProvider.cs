/*
 * Starts the Amazon OAuth2 sign-in for this provider and keeps the authorization code it yields.
 * The client id and redirect URI come from the AmazonCloudDrive settings, the scope is chosen from
 * the client id, and the code returned by the web flow is stored in a field for the later login
 * result.
 */
using System;
using System.Threading.Tasks;
using System.Security.Authentication;
using System.Windows.Controls;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using Newtonsoft.Json;
using System.Web;
using static CloudDriveUI.UI.Login;

namespace AmazonCloudDriveOAuthLogin
{
    sealed partial class AmazonCloudDriveOAuthLoginProvider : LoginProviderBase
    {
        public AmazonCloudDriveOAuthLoginProvider(ProviderInfo Provider) : base(Provider)
        {
        }

        public override async Task StartOAuthAsync(ILoadActions Actions)
        {
            var RedirectUri = ProviderSettings.Settings["AmazonCloudDrive"].Value<string>("RedirectUri");
            var ClientId = ProviderSettings.Settings["AmazonCloudDrive"].Value<string>("ClientId");
            var Scope = "clouddrive:read_all clouddrive:write";
            // When the configured client id equals this literal value, the narrower
            // clouddrive:read scope replaces clouddrive:read_all.
            if (ClientId == "amzn1.application-oa2-client.CLIENT_ID_PLACEHOLDER")
            {
                Scope = "clouddrive:read clouddrive:write";
            }
            var Url = $"https://www.amazon.com/ap/oa?client_id={HttpUtility.UrlEncode(ClientId)}&response_type={HttpUtility.UrlEncode("code")}&redirect_uri={HttpUtility.UrlEncode(RedirectUri)}&scope={HttpUtility.UrlEncode(Scope)}";
            m_AuthorizationCode = await Actions.PerformWebOAuth2Async(new Uri(Url));
        }
        private string m_AuthorizationCode;

        /// <summary>
        /// Overrides the base getter to return null, so no control is shown before sign-in.
        /// </summary>
        public override UserControl PreLoginUIControl
        {
            get
            {
                return null;
            }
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
