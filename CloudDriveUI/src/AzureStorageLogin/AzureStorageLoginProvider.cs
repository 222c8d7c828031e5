/*
 * Builds an Azure Storage login from a form whose Logic object validates input and exposes its
 * state. LoginUIControl creates the form on first access.
 * LoadCredentialsFromPreviousMountStateAsync fills it from a saved credential dictionary.
 * GetLoginResultAsync validates the input and maps the account name and access key into the
 * secret.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.MicrosoftAzureStorage;

namespace AzureStorageLogin
{
    internal sealed class AzureStorageLoginProvider : LoginProviderBase
    {
        public override bool CanGenerateConnectionName { get => true; }

        LoginProviderUI LoginUI;

        public AzureStorageLoginProvider(ProviderInfo Provider) : base(Provider)
        {
            return;
        }

        public override System.Windows.Controls.UserControl LoginUIControl
        {
            get
            {
                // Creating the form lazily and keeping it in LoginUI means every caller works on
                // the same instance.
                if (LoginUI == null)
                {
                    LoginUI = new LoginProviderUI();
                }

                return LoginUI;
            }
        }

        /// <summary>
        /// Goes through LoginUIControl rather than the field, so the form exists before the saved
        /// values are written into it.
        /// </summary>
        public override Task LoadCredentialsFromPreviousMountStateAsync(Dictionary<string, string> Credentials)
        {
            ((LoginProviderUI)LoginUIControl).InitializeCredentialValues(Credentials);
            return Task.FromResult(true);
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            var logic = LoginUI.Logic;
            // Validation is switched on before Validate runs, and only then are IsValid and
            // InvalidReason read. A failing check ends in an ApplicationException with that
            // reason.
            logic.EnableValidation();
            logic.Validate();

            if (!logic.IsValid)
            {
                throw new ApplicationException(logic.InvalidReason);
            }

            // The state is read only after validation has passed, so the secret is built from
            // checked values.
            var state = logic.GetState();

            LoginResult r = new LoginResult();

            r.Metadata = new MicrosoftAzureStorageProviderMetadata();
            r.Secret = new MicrosoftAzureStorageProviderSecret()
            {
                UserName = state.Name,
                AccessKey = state.AccessKey
            };

            return Task.FromResult(r);
        }
    }
}
