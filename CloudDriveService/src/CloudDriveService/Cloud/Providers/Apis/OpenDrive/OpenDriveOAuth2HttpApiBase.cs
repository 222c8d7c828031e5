namespace CloudDriveService.Cloud.Providers.Apis.OpenDrive
{
    using CloudDriveComm.Info.ProviderSecret;
    using CloudDriveService.Cloud.Providers.Apis.Base.Parts.HttpApi;
    using Newtonsoft.Json;
    using System;
    using System.IO;
    using System.Net;

    /// <summary>
    /// OpenDrive calls: paths under the API's address, sent with the token's bearer header.
    /// </summary>
    internal abstract class OpenDriveOAuth2HttpApiBase : OAuth2HttpApiBase<OAuthProviderSecretBase>
    {
        protected OpenDriveOAuth2HttpApiBase(Token token)
            : base(token)
        {
        }

        protected abstract Uri BaseUri { get; }

        protected string GetFullUrl(string path)
        {
            return this.BaseUri.ToString().TrimEnd('/') + path;
        }

        protected T GetJsonResponse<T>(HttpWebRequest request)
        {
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
        }

        /// <summary>
        /// Only the status counts: a failure throws.
        /// </summary>
        protected void GetAnyResponse(HttpWebRequest request)
        {
            using (request.GetResponse())
            {
            }
        }
    }
}
