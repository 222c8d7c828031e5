/*
 * Builds an OpenDrive login result from the user name and password entered in a lazily created
 * login control. GetLoginResultAsync leaves checking and state to the control's Logic object, so
 * LoginUIControl must have been read first to create the control. Saved credentials are not
 * restored, since the base do-nothing version is kept.
 */
using System.Threading.Tasks;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.OpenDrive;
using CloudDriveUI.DataInfo.Logic.Providers.Login;
using System.Windows.Controls;
using Newtonsoft.Json;

namespace OpenDriveLogin
{
    sealed class OpenDriveLoginProvider : LoginProviderBase
    {
        private LoginProviderUI m_LoginUIControl;

        public OpenDriveLoginProvider(ProviderInfo Provider) : base(Provider)
        {
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            // Validation is turned on before Validate runs, then IsValid is checked; an invalid
            // form raises ApplicationException carrying Logic.InvalidReason instead of returning a
            // result.
            m_LoginUIControl.Logic.EnableValidation();
            m_LoginUIControl.Logic.Validate();
            if (m_LoginUIControl.Logic.IsValid == false)
            {
                throw new System.ApplicationException(m_LoginUIControl.Logic.InvalidReason);
            }

            var State = m_LoginUIControl.Logic.GetState();
            return Task.FromResult(new LoginResult()
            {
                Secret = new OpenDriveProviderSecret()
                {
                    UserName = State.UserName,
                    Password = State.Password
                },
                Metadata = new OpenDriveProviderMetadata()
            });
        }

        public override UserControl LoginUIControl
        {
            get
            {
                // The control is created once and reused, so entered values persist across calls.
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
