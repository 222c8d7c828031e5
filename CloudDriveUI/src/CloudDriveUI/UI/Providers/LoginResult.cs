/*
 * Carries the outcome of a provider login as a pair of provider metadata and provider secret, in a
 * mutable holder whose setters do no checking.
 */
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;

namespace CloudDriveUI.UI.Providers
{
    public sealed class LoginResult
    {
        ProviderMetadataBase _Metadata;
        ProviderSecretBase _Secret;

        /// <summary>
        /// Both values stay null until a caller assigns them.
        /// </summary>
        public LoginResult()
        {
        }

        public ProviderMetadataBase Metadata
        {
            get
            {
                return _Metadata;
            }

            set
            {
                _Metadata = value;
            }
        }

        public ProviderSecretBase Secret
        {
            get
            {
                return _Secret;
            }

            set
            {
                _Secret = value;
            }
        }
    }
}
