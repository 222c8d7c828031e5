namespace CloudDriveService.Cloud.Providers.Apis.MediaFire
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using CloudDriveService.Cloud.Providers.Apis.MediaFire.Info;
	using CloudDriveService.Cloud.Providers.Apis.MediaFire.Info.Upload;
	using Newtonsoft.Json;

	/// <summary>
	/// Provides access to upload API.
	/// </summary>
	/// <remarks>
	/// Docs: http://developers.mediafire.com/index.php/Upload
	/// </remarks>
	internal sealed class Upload : MediaFireTokenBase
	{
		#region Constructors

		public Upload(Token token)
			: base(token)
		{
		}
		#endregion

		#region Methods

		/// <summary>
		/// Provides file upload pre-flight check service and the basic upload APIs.
		/// </summary>
		/// <remarks>
		/// Docs: http://developers.mediafire.com/index.php/Upload/check
		/// </remarks>
		/// <param name="fileName">Name is the name of the file to upload.</param>
		public CheckResponse Check(string fileName, string folderKey = null)
		{
			return RequestBlock("/upload/check.php", request =>
			{
				var parameters = new List<KeyValuePair<string, string>>();
				parameters.Add(new KeyValuePair<string, string>("filename", fileName));
				// folder_key is left out entirely when no folder is given rather than sent empty.
				if (folderKey != null)
					parameters.Add(new KeyValuePair<string, string>("folder_key", folderKey));
				parameters.Add(new KeyValuePair<string, string>("response_format", "json"));

				PreparePostForm(request, parameters);

				ResponseContainer<CheckResponse> result;
				using (WebResponse response = request.GetResponse())
				using (Stream stream = response.GetResponseStream())
				using (StreamReader reader = new StreamReader(stream))
				{
					result = JsonConvert.DeserializeObject<ResponseContainer<CheckResponse>>(reader.ReadToEnd());
				}

				return result;
			});
		}

		/// <summary>
		/// Poll for the status of an in-progress upload, to watch for instant upload,
		/// polling or upload error detection.
		/// </summary>
		/// <remarks>
		/// Docs: http://developers.mediafire.com/index.php/Upload/poll_upload
		/// </remarks>
		public PollUploadResponse PollUpload(params string[] keys)
		{
			return RequestBlock("/upload/poll_upload.php", request =>
			{
				var parameters = new List<KeyValuePair<string, string>>();
				// Several upload keys are sent as one comma-separated value, so one request can
				// poll many uploads.
				parameters.Add(new KeyValuePair<string, string>("key", string.Join(",", keys)));
				parameters.Add(new KeyValuePair<string, string>("response_format", "json"));

				PreparePostForm(request, parameters);

				ResponseContainer<PollUploadResponse> result;
				using (WebResponse response = request.GetResponse())
				using (Stream stream = response.GetResponseStream())
				using (StreamReader reader = new StreamReader(stream))
				{
					result = JsonConvert.DeserializeObject<ResponseContainer<PollUploadResponse>>(reader.ReadToEnd());
				}

				return result;
			});
		}

		/// <summary>
		/// Performs complete upload process according to http://developers.mediafire.com/index.php/Mediafire_Simple_Upload
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="content">Source of file content.</param>
		/// <param name="length">Length of the file. If not specified extracted from content.</param>
		public DoUpload Simple(string fileName, Stream content, long? length = null, string folderKey = null, 
			DuplicateActions duplicateAction = DuplicateActions.Keep)
		{
			// The query-string parameters travel in the URL because the request body carries only
			// the file; unlike Check, folder_key is passed even when null, leaving FormatUrl to
			// decide how a null value is written.
			return RequestBlock(FormatUrl("/upload/simple.php",
				new KeyValuePair<string, string>("folder_key", folderKey),
				new KeyValuePair<string, string>("action_on_duplicate", duplicateAction.ToString().ToLowerInvariant()),
				new KeyValuePair<string, string>("response_format", "json")), request =>
			{
				// Disabling write buffering streams the file straight to the network instead of
				// holding the whole body in memory, which matters for large uploads.
				request.AllowWriteStreamBuffering = false;

				// Rewinding makes a reused or partly read stream upload from its first byte; a
				// non-seekable stream is sent from its current position.
				if (content.CanSeek)
					content.Seek(0, SeekOrigin.Begin);

				// A null length is passed through so PostFile can take it from the content, as the
				// parameter doc states.
				PostFile(request, null, fileName, content, length);

				ResponseContainer<SimpleResponse> result;
				using (WebResponse response = request.GetResponse())
				using (Stream stream = response.GetResponseStream())
				using (StreamReader reader = new StreamReader(stream))
				{
					var text = reader.ReadToEnd();
					result = JsonConvert.DeserializeObject<ResponseContainer<SimpleResponse>>(text);
				}

				return result;
			}, false).doupload;
		}
		#endregion

		/// <summary>
		/// The member name is lowercased to form the action_on_duplicate value, so Skip becomes
		/// "skip"; renaming a member changes what is sent.
		/// </summary>
		public enum DuplicateActions
		{
			Skip,
			Keep,
			Replace
		}
	}
}
