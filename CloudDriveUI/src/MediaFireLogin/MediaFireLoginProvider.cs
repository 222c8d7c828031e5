/*
 * Builds a MediaFire login result from the user name and password typed into a lazily created
 * login control. Empty fields raise ApplicationException with a resource message. Otherwise both
 * trimmed values go into a MediaFire secret with empty metadata.
 */
using System;
using System.Threading.Tasks;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.MediaFire;

namespace MediaFireLogin
{
    internal sealed class MediaFireLoginProvider : LoginProviderBase
    {
        /// <summary>
        /// Created on first read of LoginUIControl; GetLoginResultAsync uses this field directly,
        /// so the control must have been read first.
        /// </summary>
        private LoginProviderUI loginUIControl;

        public MediaFireLoginProvider(CloudDriveComm.Info.ProviderInfo Provider)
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

        public override Task<LoginResult> GetLoginResultAsync()
        {
            // Whitespace-only input counts as missing, and the user name is checked before the
            // password.
            if (String.IsNullOrWhiteSpace(this.loginUIControl.TextBoxUserName.Text))
                throw new ApplicationException(CloudDriveUI.My.Resources.ResourceUI.Login_EnterMediFireUserName);
            if (String.IsNullOrWhiteSpace(this.loginUIControl.TextBoxPassword.Password))
                throw new ApplicationException(CloudDriveUI.My.Resources.ResourceUI.Login_EnterMediFirePassword);

            var metadata = new CloudDriveComm.Info.ProviderMetadata.MediaFireProviderMetadata();

            var secretInfo = new CloudDriveComm.Info.ProviderSecret.MediaFireProviderSecret();
            secretInfo.UserName = this.loginUIControl.TextBoxUserName.Text.Trim();
            // The password is trimmed too, so leading and trailing spaces the user typed are
            // dropped.
            secretInfo.Password = this.loginUIControl.TextBoxPassword.Password.Trim();

            var result = new LoginResult();
            result.Metadata = metadata;
            result.Secret = secretInfo;
            return Task.FromResult(result);

        }
    }
}
