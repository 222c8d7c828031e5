/*
 * Supplies Google's OAuth 2.0 token endpoint to the shared OAuth2TokenBase logic for the Google
 * Storage secret type; the constructor only passes the client id, client secret, redirect URL and
 * secret through to the base.
 */
using System.Web;
using CloudDriveService.Cloud.Providers.Apis.Base.Parts.Token;

namespace CloudDriveService.Cloud.Providers.Apis.GoogleCloudStorage
{
    class Token : OAuth2TokenBase<CloudDriveComm.Info.ProviderSecret.GoogleStorageProviderSecret>
    {
        protected override string TokenUrl
        {
            get
            {
                return "https://accounts.google.com/o/oauth2/token";
            }
        }

        public Token(string clientId, string clientSecret, string redirectUrl, CloudDriveComm.Info.ProviderSecret.GoogleStorageProviderSecret secret) : 
            base(clientId, clientSecret, redirectUrl, secret)
        { }
    }
}
