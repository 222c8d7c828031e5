/*
 * Adds OAuth2 bearer authorization to the base HTTP request flow and retries once after a token
 * refresh. RequestBlock wraps the caller's delegate so each attempt inserts the current access
 * token, through an overridable hook or an Authorization header. On SecurityException the token is
 * refreshed under a shared lock and the request runs a second time.
 */
namespace CloudDriveService.Cloud.Providers.Apis.Base.Parts.HttpApi
{
    using CloudDriveComm.Info.ProviderSecret;
    using CloudDriveService.Cloud.Providers.Apis.Base.Parts.Token;
    using System;
    using System.Net;
    using System.Security;

    internal abstract class OAuth2HttpApiBase<SecretT> : HttpApiBase where SecretT: OAuthProviderSecretBase
    {
        /// <summary>
        /// Shared by all calls on this instance, so concurrent failures refresh the token one at a
        /// time.
        /// </summary>
        private object _tokenRefreshLock = new object();

        public OAuth2HttpApiBase(OAuth2TokenBase<SecretT> token)
        {
            this.Token = token;
        }

        protected override TResponse RequestBlock<TResponse>(string fullUrl, Func<HttpWebRequest, TResponse> func, NotFoundBehavior notFoundBehavior = NotFoundBehavior.ThrowException)
        {
            // Token seen before the first attempt; after a failure it shows whether another caller
            // already refreshed it.
            string accessToken = this.Token.AccessToken;
            bool overriddenUrl = this.OverrideUrlAccessTokenInsertion(ref fullUrl, this.Token.AccessToken);
            Func<HttpWebRequest, TResponse> authorizedFunc = delegate (HttpWebRequest request) {
                // Reads Token.AccessToken on each run, so the retry carries the refreshed token;
                // the header is added only when neither hook inserted it.
                if (!this.OverrideRequestAccessTokenInsertion(request, this.Token.AccessToken) && !overriddenUrl)
                {
                    request.Headers.Add("Authorization", "Bearer " + this.Token.AccessToken);
                }
                return func(request);
            };
            try
            {
                return base.RequestBlock(fullUrl, authorizedFunc, notFoundBehavior);
            }
            catch (SecurityException)
            {
                lock (this._tokenRefreshLock)
                {
                    // Refreshes only if the token is unchanged, so callers that failed with the
                    // same old token trigger one refresh.
                    if (accessToken == this.Token.AccessToken)
                    {
                        this.Token.ForceRefresh();
                    }
                }
                // Second attempt is not guarded, so a further SecurityException reaches the
                // caller.
                return base.RequestBlock(fullUrl, authorizedFunc, notFoundBehavior);
            }
        }

        protected virtual bool OverrideRequestAccessTokenInsertion(HttpWebRequest request, string accessToken)
        {
            return false;
        }

        protected virtual bool OverrideUrlAccessTokenInsertion(ref string fullUrl, string accessToken)
        {
            return false;
        }

        protected OAuth2TokenBase<SecretT> Token { get; private set; }
    }
}
