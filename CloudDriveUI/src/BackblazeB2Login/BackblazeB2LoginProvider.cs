/*
 * Collects Backblaze B2 credentials from a lazily created login control and turns them into a
 * login result. LoginUIControl creates the control on first read and returns the same instance
 * afterwards. LoadCredentialsFromPreviousMountStateAsync fills that control from saved values.
 * GetLoginResultAsync checks the entered text and trims it into a BackblazeB2ProviderSecret.
 * Because it reads the field directly, the control must already have been obtained through
 * LoginUIControl.
 */
using System;
using System.Threading.Tasks;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.BackblazeB2;
using Newtonsoft.Json;
using System.Windows.Controls;
using CloudDriveUI.My.Resources;

namespace BackblazeB2Login
{
    sealed class BackblazeB2LoginProvider : LoginProviderBase
    {
        private LoginProviderUI m_LoginUIControl;

        public BackblazeB2LoginProvider(ProviderInfo Provider) : base(Provider)
        {
        }

        /// <summary>
        /// Going through the LoginUIControl property rather than the field creates the control if
        /// needed before its values are filled in.
        /// </summary>
        public override Task LoadCredentialsFromPreviousMountStateAsync(System.Collections.Generic.Dictionary<string, string> Credentials)
        {
            ((LoginProviderUI)LoginUIControl).InitializeCredentialValues(Credentials);
            return Task.FromResult(true);
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            // Fields are checked in the order user name, key id, application key, and the first
            // blank one ends the call with an ApplicationException; whitespace-only input counts
            // as blank.
            if (string.IsNullOrWhiteSpace(m_LoginUIControl.TextBoxUserName.Text))
            {
                throw new ApplicationException(ResourceUI.Login_EnterAmazonUserName);
            }
            if (string.IsNullOrWhiteSpace(m_LoginUIControl.TextBoxKeyId.Text))
            {
                throw new ApplicationException("Enter the Backblaze B2 Key ID.");
            }
            if (string.IsNullOrWhiteSpace(m_LoginUIControl.TextBoxApplicationKey.Text))
            {
                throw new ApplicationException("Enter the Backblaze B2 Application Key.");
            }

            // The bucket name stays null unless the existing-bucket option is checked; IsChecked
            // is a nullable bool, so an indeterminate state counts as unchecked.
            string BucketName = null;
            if (m_LoginUIControl.RadioButtonExistingBucket.IsChecked == true)
            {
                if (string.IsNullOrWhiteSpace(m_LoginUIControl.TextBoxBucketName.Text))
                {
                    throw new ApplicationException("Enter a bucket name.");
                }
                else
                {
                    BucketName = m_LoginUIControl.TextBoxBucketName.Text.Trim();
                }
            }

            // Every value is trimmed, so leading or trailing spaces in pasted keys do not reach
            // the secret.
            var Result = new LoginResult
            {
                Secret = new BackblazeB2ProviderSecret
                {
                    UserName = m_LoginUIControl.TextBoxUserName.Text.Trim(),
                    BucketName = BucketName,
                    ApplicationKey = m_LoginUIControl.TextBoxApplicationKey.Text.Trim(),
                    ApplicationKeyId = m_LoginUIControl.TextBoxKeyId.Text.Trim()
                },
                Metadata = new BackblazeB2ProviderMetadata()
            };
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
