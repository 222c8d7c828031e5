/*
 * Collects an Amazon S3 access key pair from a form and turns it into a login result holding new
 * S3 metadata and a secret with both keys. The form is created on the first read of LoginUIControl
 * and kept in LoginUI. GetLoginResultAsync reads the text boxes of that same instance.
 */
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.ObjectSpace;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace AmazonS3Login
{
    internal sealed class AmazonS3LoginProvider : LoginProviderBase
    {
        public override bool CanGenerateConnectionName { get => false; }

        public override UserControl LoginUIControl
        {
            get
            {
                // The form is created only once, so later reads return the same instance and keep
                // whatever the user has typed.
                if (LoginUI == null)
                {
                    LoginUI = new LoginProviderUI();
                }

                return LoginUI;
            }
        }

        private LoginProviderUI LoginUI;

        public AmazonS3LoginProvider(ProviderInfo Provider) : base(Provider)
        {
            return;
        }

        /// <summary>
        /// Validates information and collects it for a metadata and secret set.
        /// </summary>
        public override Task<LoginResult> GetLoginResultAsync()
        {
            // Whitespace-only input counts as empty. The ApplicationException carries the
            // localized resource text as its message, and no result is built.
            if (string.IsNullOrWhiteSpace(LoginUI.TextBoxAccessKey.Text))
            {
                throw new ApplicationException(CloudDriveUI.My.Resources.ResourceUI.Login_EnterAmazonAccessKey);
            }

            if (string.IsNullOrWhiteSpace(LoginUI.TextBoxSecretAccessKey.Text))
            {
                throw new ApplicationException(CloudDriveUI.My.Resources.ResourceUI.Login_EnterAmazonSecretAccessKey);
            }

            LoginResult r = new LoginResult();

            r.Metadata = new AmazonS3ProviderMetadata();
            // Both values are copied exactly as typed, without trimming.
            r.Secret = new AmazonS3ProviderSecret()
            {
                AWSAccessKeyId = LoginUI.TextBoxAccessKey.Text,
                AWSSecretAccessKey = LoginUI.TextBoxSecretAccessKey.Text,
            };

            // All the work is synchronous, so the result is wrapped in an already completed task.
            return Task.FromResult(r);
        }
    }
}
