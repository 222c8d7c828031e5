using CloudDriveService.Cloud.Providers.Apis.Base.Parts.HttpApi;
using System;
using System.Linq;
using System.Net;
using System.Web;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive
{
    /// <summary>
    /// Amazon Cloud Drive calls: the client's credentials, the request blocks (a missing node is
    /// an error here) and the body and query helpers.
    /// </summary>
    internal abstract class AmazonCloudDriveBase : HttpApiBase
    {
        protected AmazonCloudDriveBase(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        protected string ClientId { get; private set; }
        protected string ClientSecret { get; private set; }

        protected virtual void RequestBlock(string url, Action<HttpWebRequest> action)
        {
            RequestBlock(url, action, NotFoundBehavior.ThrowException);
        }

        protected virtual T RequestBlock<T>(string url, Func<HttpWebRequest, T> func)
        {
            return RequestBlock(url, func, NotFoundBehavior.ThrowException);
        }

        protected void PreparePostJson(HttpWebRequest request, object body, string method)
        {
            PostJson(request, body, method);
        }

        /// <summary>
        /// "name=value&amp;..." from name, value pairs; a pair whose value is null is left out.
        /// </summary>
        protected string FormatUrlParameters(params string[] nameValue)
        {
            return string.Join("&", Enumerable.Range(0, nameValue.Length / 2)
                .Where(i => nameValue[i * 2 + 1] != null)
                .Select(i => HttpUtility.UrlEncode(nameValue[i * 2]) + "=" + HttpUtility.UrlEncode(nameValue[i * 2 + 1])));
        }
    }
}
