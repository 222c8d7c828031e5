/*
 * Builds a file-share login from a form whose Logic object validates input and exposes its state.
 * LoginUIControl creates the form on first access and keeps it in LoginUI.
 * LoadCredentialsFromPreviousMountStateAsync fills the form from saved credentials.
 * GetLoginResultAsync validates the input and maps the share path and network credentials into the
 * secret.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.FileShare;

namespace FileShareLogin
{
    internal sealed class FileShareLoginProvider : LoginProviderBase
    {
        public override bool CanGenerateConnectionName { get => true; }

        LoginProviderUI LoginUI;

        public FileShareLoginProvider(ProviderInfo Provider) : base(Provider)
        {
            return;
        }

        public override System.Windows.Controls.UserControl LoginUIControl
        {
            get
            {
                // The form is created only once, so loaded credentials and user edits land on the
                // same instance.
                if (LoginUI == null)
                {
                    LoginUI = new LoginProviderUI();
                }

                return LoginUI;
            }
        }

        /// <summary>
        /// Goes through LoginUIControl so the form exists before the saved dictionary is applied to
        /// it.
        /// </summary>
        public override Task LoadCredentialsFromPreviousMountStateAsync(Dictionary<string, string> Credentials)
        {
            ((LoginProviderUI)LoginUIControl).InitializeCredentialValues(Credentials);
            return Task.FromResult(true);
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            var logic = LoginUI.Logic;
            // Validation is enabled and run before IsValid is read. A failure throws an
            // ApplicationException carrying InvalidReason.
            logic.EnableValidation();
            logic.Validate();

            if (!logic.IsValid)
            {
                throw new ApplicationException(logic.InvalidReason);
            }

            // The state is taken only after validation succeeds.
            var state = logic.GetState();

            LoginResult r = new LoginResult();

            r.Metadata = new FileShareProviderMetadata();
            r.Secret = new FileShareProviderSecret()
            {
                SharePath = state.Path,
                UserName = state.Path,
                NetworkUserName = state.UserName,
                NetworkPassword = state.Password
            };

            return Task.FromResult(r);
        }
    }
}
