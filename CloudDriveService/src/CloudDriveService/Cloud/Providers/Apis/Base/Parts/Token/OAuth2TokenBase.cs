namespace CloudDriveService.Cloud.Providers.Apis.Base.Parts.Token
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Web;
    using CloudDriveComm.Info.ProviderSecret;
    using CloudDriveService.Cloud.Providers.Apis.Base.Parts.HttpApi;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// An OAuth 2 access token, got from the provider's token address: first by trading the
    /// secret's authorization code, then by the refresh token that came with it. It is renewed
    /// when it expires, or when a server has refused it (ForceRefresh).
    /// </summary>
    internal abstract class OAuth2TokenBase<SecretT> where SecretT : OAuthProviderSecretBase
    {
        private readonly object _lock = new object();
        private string _accessToken;
        private string _refreshToken;
        private DateTime _expires;

        protected OAuth2TokenBase(string clientId, string clientSecret, string redirectUrl, SecretT secret)
        {
            this.ClientId = clientId;
            this.ClientSecret = clientSecret;
            this.RedirectUrl = redirectUrl;
            this.Secret = secret;
        }

        public string ClientId { get; private set; }
        public string ClientSecret { get; private set; }
        public string RedirectUrl { get; private set; }
        public SecretT Secret { get; private set; }

        protected abstract string TokenUrl { get; }

        public string AccessToken
        {
            get
            {
                lock (this._lock)
                {
                    if (this._accessToken == null || DateTime.UtcNow >= this._expires)
                        this.RequestToken();
                    return this._accessToken;
                }
            }
        }

        public void ForceRefresh()
        {
            lock (this._lock)
                this.RequestToken();
        }

        private void RequestToken()
        {
            string form = this._refreshToken != null
                ? "grant_type=refresh_token&refresh_token=" + HttpUtility.UrlEncode(this._refreshToken)
                : "grant_type=authorization_code&code=" + HttpUtility.UrlEncode(this.Secret.AuthorizationCode) + "&redirect_uri=" + HttpUtility.UrlEncode(this.RedirectUrl);
            form += "&client_id=" + HttpUtility.UrlEncode(this.ClientId) + "&client_secret=" + HttpUtility.UrlEncode(this.ClientSecret);
            byte[] body = Encoding.UTF8.GetBytes(form);

            var request = HttpApiBase.CreateRequest(this.TokenUrl);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                var reply = JObject.Parse(reader.ReadToEnd());
                this._accessToken = (string)reply["access_token"];
                // A refresh reply may leave the refresh token out: the old one stays good.
                this._refreshToken = (string)reply["refresh_token"] ?? this._refreshToken;
                this._expires = DateTime.UtcNow.AddSeconds((double?)reply["expires_in"] ?? 3600);
            }
        }
    }
}
