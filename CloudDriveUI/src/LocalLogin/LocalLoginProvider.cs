/*
 * Builds a local-drive login from a form whose Logic object validates input and exposes a path and
 * a name. LoginUIControl creates the form on first access.
 * LoadCredentialsFromPreviousMountStateAsync fills it from a saved credential dictionary.
 * GetLoginResultAsync turns the validated state into a secret with the drive path and user name.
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
using CloudDriveUI.UI.Providers.Login.Local;

namespace LocalLogin
{
    internal sealed class LocalLoginProvider : LoginProviderBase
    {
        public override bool CanGenerateConnectionName { get => true; }
        LoginProviderUI LoginUI;

        public LocalLoginProvider(ProviderInfo Provider) : base(Provider)
        {
            return;
        }

        public override System.Windows.Controls.UserControl LoginUIControl
        {
            get
            {
                // The form is created lazily and then reused, so saved values and later edits
                // share one instance.
                if (LoginUI == null)
                {
                    LoginUI = new LoginProviderUI();
                }

                return LoginUI;
            }
        }

        /// <summary>
        /// Reading LoginUIControl here guarantees the form exists before the saved values are
        /// written into it.
        /// </summary>
        public override Task LoadCredentialsFromPreviousMountStateAsync(Dictionary<string, string> Credentials)
        {
            ((LoginProviderUI)LoginUIControl).InitializeCredentialValues(Credentials);
            return Task.FromResult(true);
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            var logic = LoginUI.Logic;
            // Validate runs first, and IsValid then decides the outcome. On failure an
            // ApplicationException with InvalidReason is thrown and no result is built.
            logic.Validate();

            if (!logic.IsValid)
            {
                throw new ApplicationException(logic.InvalidReason);
            }

            var state = logic.GetState();

            LoginResult r = new LoginResult();

            r.Metadata = new LocalProviderMetadata();
            // The form's path becomes DrivePath, and its name becomes UserName.
            r.Secret = new LocalProviderSecret()
            {
                DrivePath = state.Path,
                UserName = state.Name,
            };

            return Task.FromResult(r);
        }
    }
}
