/*
 * Adapts the FTP login panel to the shared login provider contract. The panel is created lazily on
 * the first LoginUIControl access and then reused. Loading saved credentials goes through that
 * property, but GetLoginResultAsync reads the field directly, so the control must be obtained
 * before a result is requested. Results are built synchronously and returned as completed tasks.
 */
using CloudDriveUI.DataInfo.Logic.Providers.Login;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.Ftp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace FtpProviderBridge
{
    internal sealed class FtpLoginProviderAdapter : LoginProviderBase
    {
        private LoginProviderUI loginProviderUI;
        public override bool CanGenerateConnectionName
        {
            get
            {
                return true;
            }
        }

        public FtpLoginProviderAdapter(global::CloudDriveComm.Info.ProviderInfo Provider) : base(Provider)
        {
        }
        public override UserControl LoginUIControl
        {
            get
            {
                // Each adapter keeps one panel, so entered values survive repeated requests for
                // the control.
                if (this.loginProviderUI == null)
                {
                    this.loginProviderUI = new LoginProviderUI();
                }
                return this.loginProviderUI;
            }
        }

        public override Task LoadCredentialsFromPreviousMountStateAsync(Dictionary<string, string> Values)
        {
            ((LoginProviderUI)this.LoginUIControl).InitializeCredentialValues(Values);
            return Task.FromResult<bool>(true);
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            // Validation is switched on before the check runs, and a failed check throws with the
            // panel's reason instead of returning a result.
            this.loginProviderUI.Logic.EnableValidation();
            this.loginProviderUI.Logic.Validate();
            if (!this.loginProviderUI.Logic.IsValid)
            {
                throw new ApplicationException(this.loginProviderUI.Logic.InvalidReason);
            }
            FtpLoginProviderLogic.FtpLoginProviderState state = this.loginProviderUI.Logic.GetState();
            // The metadata is a newly constructed FTP record; only the secret comes from the panel
            // state.
            LoginResult loginResult = new LoginResult()
            {
                Metadata = new global::CloudDriveComm.Info.ProviderMetadata.FtpProviderMetadata(),
                Secret = state.Secret
            };
            return Task.FromResult<LoginResult>(loginResult);
        }
    }
}
