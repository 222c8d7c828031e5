/*
 * Collects sign-in details for a OneDrive for Business or SharePoint connection from
 * LoginProviderUI and from an OAuth authorization code. StartOAuthAsync builds the authorize URL
 * from the MicrosoftOneDriveBusiness settings and keeps the returned code in _AuthorizationCode.
 * Later, GetLoginResultAsync validates the form, reduces pasted URLs to bare tenant and site
 * names, builds a UserName URL and packs everything into the provider secret. If
 * GetLoginResultAsync runs before StartOAuthAsync has completed, the secret gets a null
 * authorization code. LoadCredentialsFromPreviousMountStateAsync refills the same form from
 * earlier values.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CloudDriveComm;
using CloudDriveComm.Info;
using static CloudDriveUI.UI.Login;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.OneDriveBusiness;

namespace OneDriveBusinessLogin
{
    sealed class OneDriveBusinessLoginProvider : LoginProviderBase
    {
        private LoginProviderUI _LoginUIControl;
        /// <summary>
        /// Set only by StartOAuthAsync and read by GetLoginResultAsync.
        /// </summary>
        private string _AuthorizationCode;

        public override bool CanGenerateConnectionName
        {
            get
            {
                return true;
            }
        }

        public override UserControl LoginUIControl
        {
            get
            {
                // Created on first access and then reused, so LoadCredentialsFromPreviousMountStateAsync and
                // GetLoginResultAsync read the same text boxes and radio buttons.
                if (_LoginUIControl == null)
                    _LoginUIControl = new LoginProviderUI();

                return _LoginUIControl;
            }
        }

        public OneDriveBusinessLoginProvider(ProviderInfo Provider)
            : base(Provider)
        {
        }

        /// <summary>
        /// Fills the shared control from the saved values. The work is synchronous, so an already
        /// completed task is returned.
        /// </summary>
        public override Task LoadCredentialsFromPreviousMountStateAsync(Dictionary<string, string> CredentialValues)
        {
            ((LoginProviderUI)LoginUIControl).InitializeCredentialValues(CredentialValues);
            return Task.FromResult(true);
        }

        public async override Task StartOAuthAsync(ILoadActions Actions)
        {
            String RedirectUri = ProviderSettings.Settings["MicrosoftOneDriveBusiness"].Value<string>("RedirectUri");
            String ClientId = ProviderSettings.Settings["MicrosoftOneDriveBusiness"].Value<string>("ClientId");
            // Each query value is URL-encoded; response_type=code asks the sign-in page for an
            // authorization code rather than a token.
            String AuthorizeUri = String.Format(
                "https://login.microsoftonline.com/common/oauth2/authorize?client_id={0}&response_type={1}&redirect_uri={2}",
                System.Web.HttpUtility.UrlEncode(ClientId),
                System.Web.HttpUtility.UrlEncode("code"),
                System.Web.HttpUtility.UrlEncode(RedirectUri)
                );
            _AuthorizationCode = await Actions.PerformWebOAuth2Async(new Uri(AuthorizeUri));
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            // The secret carries the same redirect URI as the authorize request, together with the
            // code.
            String RedirectUri = ProviderSettings.Settings["MicrosoftOneDriveBusiness"].Value<string>("RedirectUri");
            String UserName, Tenant, SiteName;
            // IsChecked is a nullable bool, so comparing it with true sends an unset button to the
            // else branch, which only requires a tenant.
            if (((LoginProviderUI)LoginUIControl).RadioButtonSharePoint.IsChecked == true)
            {
                if (String.IsNullOrWhiteSpace(((LoginProviderUI)LoginUIControl).TextBoxTenant.Text))
                    throw new ApplicationException(CloudDriveUI.My.Resources.ResourceUI.Login_EnterOneDriveBusinessTenant);
                if (String.IsNullOrWhiteSpace(((LoginProviderUI)LoginUIControl).TextBoxSiteName.Text))
                    throw new ApplicationException(CloudDriveUI.My.Resources.ResourceUI.Login_EnterOneDriveBusinessSiteName);
            }
            else
            {
                if (String.IsNullOrWhiteSpace(((LoginProviderUI)LoginUIControl).TextBoxTenant.Text))
                    throw new ApplicationException(CloudDriveUI.My.Resources.ResourceUI.Login_EnterOneDriveBusinessTenant);
            }
            // The OneDrive branch sends an empty site name rather than null.
            SiteName = "";
            if (((LoginProviderUI)LoginUIControl).RadioButtonOneDrive.IsChecked == true)
            {
                Tenant = ((LoginProviderUI)LoginUIControl).TextBoxTenant.Text.Trim();

                // We need to support both https://<tenant>-my.sharepoint.com/ and just <tenant> formats for the tenant.
                Match m = new System.Text.RegularExpressions.Regex(@"^\s*(https?://)?(?<tenant>\w+)\-my\.sharepoint\.com").Match(Tenant);
                if (m.Success)
                    Tenant = m.Groups["tenant"].Value;

                UserName = string.Format("https://{0}-my.sharepoint.com", Tenant);
            }
            else
            {
                Tenant = ((LoginProviderUI)LoginUIControl).TextBoxTenant.Text.Trim();
                SiteName = ((LoginProviderUI)LoginUIControl).TextBoxSiteName.Text.Trim();

                var UriRegex = new System.Text.RegularExpressions.Regex(@"^\s*(https?://)?(?<tenant>\w+)\.sharepoint\.com/(?<site>\w+)/");

                // We need to support both https://<tenant>.com/<site>/ and just <tenant> formats for the tenant.
                var TenantMatch = UriRegex.Match(Tenant);
                if (TenantMatch.Success)
                    Tenant = TenantMatch.Groups["tenant"].Value;

                // We need to support both https://<tenant>.com/<site>/ and just <tenant> formats for the tenant.
                var SiteNameMatch = UriRegex.Match(SiteName);
                // The same pattern is applied to the site box, so a full site URL pasted there is
                // reduced to its first path segment.
                if (SiteNameMatch.Success)
                    SiteName = SiteNameMatch.Groups["site"].Value;

                UserName = string.Format("https://{0}.sharepoint.com/{1}", Tenant, SiteName);
            }

            // Metadata is an empty instance; tenant, site and code travel only in the secret.
            return Task.FromResult(
                new LoginResult()
                {
                    Metadata = new CloudDriveComm.Info.ProviderMetadata.MicrosoftOneDriveBusinessProviderMetadata(),
                    Secret = new CloudDriveComm.Info.ProviderSecret.MicrosoftOneDriveBusinessProviderSecret()
                    {
                        UserName = UserName,
                        AuthorizationCode = _AuthorizationCode,
                        Tenant = Tenant,
                        SiteName = SiteName,
                        RedirectUri = RedirectUri,
                    }
                }
            );
        }
    }
}
