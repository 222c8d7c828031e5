/*
 * Sends licence requests for one session to its home server and reports the outcome. ActivateAsync
 * runs Activate on a thread-pool thread through delegate BeginInvoke. Activate builds a
 * LicenseDocument with RequestBuilder, encodes it with SecureSerializer and posts the bytes to the
 * home URI plus an endpoint chosen by Kind. ResponseReader then applies the decoded reply, after
 * which Completed is raised, or Failed on any exception, through the dispatcher created in the
 * constructor. Validate makes the same kind of post synchronously to the validate endpoint and
 * returns the decoded LicenseRecord, letting exceptions reach its caller.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Security;
using System.Threading;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using App.Licensing;
using App.Licensing2;
using Dispatch;

namespace App.Activation
{
	internal sealed class ActivationClient
	{
		#region Inner Types

		public delegate void StreamReceivedHandler(ActivationClient sender, Stream response);
		public event StreamReceivedHandler Completed;

		public delegate void ErrorHandler(ActivationClient sender, Exception error);
		public event ErrorHandler Failed;

		/// <summary>
		/// WebClient whose requests time out after 60000 ms (one minute), never keep the connection
		/// alive, and can be switched to HTTP/1.0.
		/// </summary>
		private sealed class TimeoutWebClient : WebClient
		{
			private bool useHttp10;

			public TimeoutWebClient(bool UseHttp10 = false)
			{
				useHttp10 = UseHttp10;
			}

			protected override WebRequest GetWebRequest(Uri address)
			{
				WebRequest result;

				var request = (HttpWebRequest)base.GetWebRequest(address);
				request.Timeout = 60000;

				request.KeepAlive = false;

				if (useHttp10)
				{
					request.ProtocolVersion = HttpVersion.Version10;
				}

				result = request;
				return result;
			}
		}

		#endregion

		#region Constructor

		private AppInfo session;
		private LicenseDocument.LicenseKind kind;
		private bool forceRefresh;
		private UiDispatcher dispatcher;

		public AppInfo Session => this.session;

		public LicenseDocument.LicenseKind Kind => this.kind;

		public bool ForceRefresh => this.forceRefresh;

		public ActivationClient(AppInfo session, LicenseDocument.LicenseKind kind)
		{
			this.dispatcher = new UiDispatcher();

			this.session = session;
			this.kind = kind;
		}

		#endregion

		#region Public Methods

		public void ActivateAsync(bool isTrial)
		{
			Action<bool> action = Activate;

			// The IAsyncResult is not kept, so callers learn the outcome only through the
			// Completed or Failed events.
			IAsyncResult result = action.BeginInvoke(isTrial, null, null);
		}

		private void Activate(bool isTrial)
		{
			Stream result = null;

			try
			{
				var request = RequestBuilder.BuildRequest(this.Session, this.Kind, this.ForceRefresh, isTrial);
				var serializer = new SecureSerializer<LicenseDocument>(new RsaKeyPairXml());


				var requestMessage = serializer.Encode(request);

				// HTTP/1.0 is used whenever the session reports trial mode, whatever the isTrial
				// argument says.
				var client = new TimeoutWebClient(this.Session.GetIsTrial());
				client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);


				// Length - 1 + 1 equals Length, so a 120-byte encoded message gives a 120-byte
				// buffer.
				var buffer = new byte[requestMessage.Length - 1 + 1];
				requestMessage.Read(buffer, 0, buffer.Length);


				// Trailing slashes are trimmed so the endpoint is appended without a double slash:
				// a home URI ending in "/api/" gives ".../api/query" for any kind other than
				// transfer or deactivate.
				string url = this.Session.GetHomeUri().ToString().TrimEnd('/');

				if (this.Kind == LicenseDocument.LicenseKind.TransferLicense)
				{
					url += "/transfer";
				}
				else if (this.Kind == LicenseDocument.LicenseKind.DeactivateLicense)
				{
					url += "/deactivate";
				}
				else
				{
					url += "/query";
				}


				var buffer2 = client.UploadData(url, buffer);
				result = new MemoryStream(buffer2);


				// The reply is decoded and stored before Completed fires, so handlers see the
				// licence already written; they then receive this same stream object.
				ResponseReader.ApplyResponse(this.Session, request, result, this.ForceRefresh);
			}
			catch (Exception ex)
			{
				// Any exception from building, posting or applying goes to Failed instead of
				// escaping the pool thread; SetProjectError and ClearProjectError keep the Visual
				// Basic Err state in step.
				ProjectData.SetProjectError(ex);
				var ex2 = ex;
                this.dispatcher.InvokeOnContext(this.Failed, new object[]
				{
					this,
					ex2
                });
				ProjectData.ClearProjectError();
				return;
			}

            this.dispatcher.InvokeOnContext(this.Completed, new object[]
			{
				this,
				result
			});
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Only the install id from response is sent, and the reply must decode with the public key
		/// into a LicenseRecord; network and decoding errors propagate to the caller.
		/// </summary>
		public static LicenseRecord Validate(AppInfo appInfo, ResponseRecord response)
		{
			var entity = RequestBuilder.BuildValidationRecord(response);

			var serializer = new SecureSerializer<LicenseData>(new RsaKeyPairXml());


			var requestMessage = serializer.Encode(entity);
			var client = new TimeoutWebClient(appInfo.GetIsTrial());
			client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);


			var buffer = new byte[requestMessage.Length - 1 + 1];
			requestMessage.Read(buffer, 0, buffer.Length);


			string url = appInfo.GetHomeUri().ToString().TrimEnd('/');
			url += "/validate";
			var buffer2 = client.UploadData(url, buffer);
			var result = new MemoryStream(buffer2);

            var responseSerializer = new SecureSerializer<LicenseRecord>(new RsaPublicKey());

            return responseSerializer.Decode(result);
        }
        #endregion
    }
}
