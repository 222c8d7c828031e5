/*
 * Builds the Amazon S3 login result from the values entered in a lazily created login control.
 * GetLoginResultAsync validates those values, copies the keys, region, service URL and
 * authentication settings into an S3 secret, and derives a connection name from them.
 * LoadCredentialsFromPreviousMountStateAsync refills the control from earlier secret values.
 * GetLoginResultAsync uses the backing field directly, so LoginUIControl must have been read
 * before it is called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers.Login.AmazonS3;
using CloudDriveUI.DataInfo.Logic.Providers.Login;

namespace AmazonS3Login2
{
    internal sealed class AmazonS3LoginProvider : LoginProviderBase
    {
        /// <summary>
        /// Created on first read of LoginUIControl and reused after that; null until then.
        /// </summary>
        private LoginProviderUI loginUIControl;

        public AmazonS3LoginProvider(CloudDriveComm.Info.ProviderInfo Provider)
            :base(Provider)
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

        /// <summary>
        /// The cast goes through LoginUIControl, so the control is created here if needed. The
        /// returned task is already complete.
        /// </summary>
        public override Task LoadCredentialsFromPreviousMountStateAsync(Dictionary<string, string> secretValues)
        {
            ((LoginProviderUI)LoginUIControl).InitializeCredentialValues(secretValues);
            return Task.FromResult(false);
        }

        public override Task<LoginResult> GetLoginResultAsync()
        {
            // Validation is switched on and run before IsValid is read, and an invalid state
            // aborts the login with InvalidReason as the exception message.
            loginUIControl.Logic.EnableValidation();
            loginUIControl.Logic.Validate();
            if (!loginUIControl.Logic.IsValid)
            {
                throw new ApplicationException(loginUIControl.Logic.InvalidReason);
            }

            AmazonS3LoginProviderLogic.AmazonS3LoginProviderState myState = loginUIControl.Logic.GetState();
            // The metadata object is left empty; every S3 setting travels in the secret.
            var metadata = new CloudDriveComm.Info.ProviderMetadata.AmazonS3ProviderMetadata();

            var secretInfo = new CloudDriveComm.Info.ProviderSecret.AmazonS3ProviderSecret();
            secretInfo.UserName = myState.UserName;
            secretInfo.AWSAccessKeyId = myState.AccessKey;
            secretInfo.AWSSecretAccessKey = myState.SecretAccessKey;
            secretInfo.RegionEndpointSystemName = myState.RegionSystemName;
            secretInfo.CustomServiceUrl = myState.ServiceUrl;
            secretInfo.AuthenticationServiceName = myState.AuthenticationServiceName;
            secretInfo.AuthenticationRegionName = myState.AuthenticationRegionName;

            var result = new LoginResult();
            result.Metadata = metadata;
            result.Secret = secretInfo;

            if (myState.RegionSystemName == "" && myState.ServiceUrl == "")
            {
                result.Secret.ConnectionName =  myState.UserName;
            }
            else if (myState.RegionSystemName != "")
            {
                result.Secret.ConnectionName = String.Format("{0} ({1})", myState.UserName, myState.RegionSystemName);
            }
            else if(myState.ServiceUrl!="") {
                result.Secret.ConnectionName = String.Format("{0} ({1})", myState.UserName, myState.ServiceUrl);
            }
            return Task.FromResult(result);
        }
    }
}
