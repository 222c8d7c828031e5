/*
 * Turns Rackspace Cloud Files credentials from a lazily created login control into a login result
 * with a display name for the connection. Saved credentials are pushed into the control through
 * LoginUIControl. GetLoginResultAsync checks the form through the control's Logic object, copies
 * its state into a RackspaceProviderSecret and derives ConnectionName from the user name and
 * region. It uses the field directly, so the control must already exist.
 */
using System.Threading.Tasks;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.RackspaceCloudFiles;
using CloudDriveUI.DataInfo.Logic.Providers.Login;
using System.Windows.Controls;
using Newtonsoft.Json;

namespace RackspaceCloudFilesLogin
{
    sealed class RackspaceLoginProvider : LoginProviderBase
    {
        private LoginProviderUI m_LoginUIControl;

        public RackspaceLoginProvider(ProviderInfo Provider) : base(Provider)
        {
        }

        public override Task LoadCredentialsFromPreviousMountStateAsync(System.Collections.Generic.Dictionary<string, string> Credentials)
        {
            ((LoginProviderUI)LoginUIControl).InitializeCredentialValues(Credentials);
            return Task.FromResult(true);
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            // An invalid form stops here with ApplicationException carrying InvalidReason, before
            // any state is read.
            m_LoginUIControl.Logic.EnableValidation();
            m_LoginUIControl.Logic.Validate();
            if (m_LoginUIControl.Logic.IsValid == false)
            {
                throw new System.ApplicationException(m_LoginUIControl.Logic.InvalidReason);
            }

            var state = m_LoginUIControl.Logic.GetState();

            // State fields map one to one, except that Token goes to TenantTokenId and Region to
            // EndpointRegion.
            var Result = new LoginResult
            {
                Secret = new RackspaceProviderSecret
                {
                    AuthenticationType = state.AuthenticationType,
                    UserName = state.UserName,
                    Password = state.Password,
                    ApiKey = state.ApiKey,
                    TenantTokenId = state.Token,
                    TenantId = state.TenantId,
                    TenantName = state.TenantName,
                    ContainerName = state.ContainerName,
                    EndpointRegion = state.Region
                },
                Metadata = new RackspaceCloudFilesProviderMetadata()
            };

            // Example: user name user1 with region east gives "user1 (east)"; with a null or empty
            // region the name is just "user1".
            if (string.IsNullOrEmpty(state.Region))
            {
                Result.Secret.ConnectionName = state.UserName;
            }
            else
            {
                Result.Secret.ConnectionName = string.Format("{0} ({1})", state.UserName, state.Region);
            }

            return Task.FromResult(Result);
        }

        public override UserControl LoginUIControl
        {
            get
            {
                if (m_LoginUIControl == null)
                {
                    m_LoginUIControl = new LoginProviderUI();
                }
                return m_LoginUIControl;
            }
        }

        public override bool CanGenerateConnectionName
        {
            get
            {
                return true;
            }
        }
    }
}
