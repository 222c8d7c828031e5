// Stand-in for the provider web APIs (hosts): MediaFire's API (session tokens signed with the
// application's key, the account's limits, the upload check, simple upload and its poll).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ProviderApis
{
    public sealed partial class ProviderApiServer
    {
        private readonly Dictionary<string, string> _mediaFireApps = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _mediaFireUsers = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _mediaFireSessions = new Dictionary<string, string>();
        private readonly List<MediaFireFile> _mediaFireFiles = new List<MediaFireFile>();
        private readonly Dictionary<string, MediaFireFile> _mediaFireUploads = new Dictionary<string, MediaFireFile>();

        private sealed class MediaFireFile
        {
            public string QuickKey;
            public string FolderKey;
            public string Name;
            public byte[] Content;
        }

        /// <summary>
        /// Sizes in bytes that get_limits reports; a larger upload is refused.
        /// </summary>
        public long MediaFireMaxUploadSize { get; set; } = 1 << 30;
        public long MediaFireStorageLimit { get; set; } = 10L << 30;

        public void AddMediaFireApp(string appId, string apiKey)
        {
            lock (_lock)
                _mediaFireApps[appId] = apiKey;
        }

        public void AddMediaFireUser(string email, string password)
        {
            lock (_lock)
                _mediaFireUsers[email] = password;
        }

        /// <summary>
        /// The names of the files in the folder ("" or null: the root), with their content.
        /// </summary>
        public IDictionary<string, byte[]> GetMediaFireFiles(string folderKey)
        {
            lock (_lock)
                return _mediaFireFiles.Where(f => f.FolderKey == (folderKey ?? "")).ToDictionary(f => f.Name, f => f.Content);
        }

        // /api/1.5/{user|upload}/{call}.php
        private void MediaFire(Call call)
        {
            string action = string.Join("/", call.Segments.Skip(2)).Replace(".php", "");
            var form = call.Query.Concat(call.Form.Where(p => !call.Query.ContainsKey(p.Key))).ToDictionary(p => p.Key, p => p.Value);
            string session = form.Get("session_token");
            if (action == "user/get_session_token")
                MediaFireSessionToken(call, action, form);
            else if (session == null || !_mediaFireSessions.ContainsKey(session))
                MediaFireReply(call, action, HttpStatusCode.Forbidden, new JObject { { "error", 105 }, { "message", "The session token is missing or invalid" } });
            else if (action == "user/renew_session_token")
            {
                string renewed = NextId("session-");
                _mediaFireSessions[renewed] = _mediaFireSessions[session];
                _mediaFireSessions.Remove(session);
                MediaFireReply(call, action, HttpStatusCode.OK, new JObject { { "session_token", renewed } });
            }
            else if (action == "user/get_limits")
                MediaFireReply(call, action, HttpStatusCode.OK, new JObject { { "limits", new JObject { { "max_upload_size", MediaFireMaxUploadSize }, { "storage_limit", MediaFireStorageLimit } } } });
            else if (action == "upload/check")
            {
                var existing = _mediaFireFiles.FirstOrDefault(f => f.FolderKey == (form.Get("folder_key") ?? "") && f.Name == form.Get("filename"));
                var reply = new JObject { { "file_exists", existing != null ? "yes" : "no" } };
                if (existing != null)
                    reply["duplicate_quickkey"] = existing.QuickKey;
                MediaFireReply(call, action, HttpStatusCode.OK, reply);
            }
            else if (action == "upload/poll_upload")
            {
                MediaFireFile done;
                string key = (form.Get("key") ?? "").Split(',')[0];
                var doUpload = _mediaFireUploads.TryGetValue(key, out done)
                    ? new JObject { { "result", 0 }, { "status", 99 }, { "description", "No more requests for this key" }, { "quickkey", done.QuickKey }, { "filename", done.Name } }
                    : new JObject { { "result", -20 }, { "description", "Invalid Upload Key" } };
                MediaFireReply(call, action, HttpStatusCode.OK, new JObject { { "doupload", doUpload } });
            }
            else if (action == "upload/simple")
                MediaFireSimpleUpload(call, action, form);
            else
                MediaFireReply(call, action, HttpStatusCode.NotFound, new JObject { { "message", "Unknown API call" } });
        }

        /// <summary>
        /// The signature is the SHA-1 (hex) of email, password, application id and API key.
        /// </summary>
        private void MediaFireSessionToken(Call call, string action, Dictionary<string, string> form)
        {
            string appId = form.Get("application_id") ?? "", email = form.Get("email") ?? "", password = form.Get("password") ?? "";
            string apiKey, knownPassword;
            if (!_mediaFireApps.TryGetValue(appId, out apiKey) || !_mediaFireUsers.TryGetValue(email, out knownPassword) || knownPassword != password)
            {
                MediaFireReply(call, action, HttpStatusCode.Forbidden, new JObject { { "error", 107 }, { "message", "The credentials or the application id are not valid" } });
                return;
            }
            using (var sha1 = SHA1.Create())
            {
                string expected = string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(email + password + appId + apiKey)).Select(b => b.ToString("x2")));
                if (!string.Equals(expected, form.Get("signature"), StringComparison.OrdinalIgnoreCase))
                {
                    MediaFireReply(call, action, HttpStatusCode.Forbidden, new JObject { { "error", 127 }, { "message", "The signature is not valid" } });
                    return;
                }
            }
            string session = NextId("session-");
            _mediaFireSessions[session] = email;
            MediaFireReply(call, action, HttpStatusCode.OK, new JObject { { "session_token", session } });
        }

        /// <summary>
        /// The file is the body's file part; action_on_duplicate: skip keeps the old file, replace
        /// overwrites it, keep stores the new one as "name(1).ext".
        /// </summary>
        private void MediaFireSimpleUpload(Call call, string action, Dictionary<string, string> form)
        {
            var part = call.Parts().FirstOrDefault(p => p.Item2 != null);
            if (part == null || part.Item3.Length > MediaFireMaxUploadSize)
            {
                MediaFireReply(call, action, HttpStatusCode.BadRequest, new JObject { { "message", part == null ? "No file was sent" : "The file is larger than the upload limit" } });
                return;
            }
            string folderKey = form.Get("folder_key") ?? "", name = part.Item2;
            var existing = _mediaFireFiles.FirstOrDefault(f => f.FolderKey == folderKey && f.Name == name);
            string onDuplicate = form.Get("action_on_duplicate") ?? "keep";
            if (existing != null && onDuplicate == "replace")
                existing.Content = part.Item3;
            else if (existing == null || onDuplicate == "keep")
            {
                for (int n = 1; _mediaFireFiles.Any(f => f.FolderKey == folderKey && f.Name == name); n++)
                    name = Path.GetFileNameWithoutExtension(part.Item2) + "(" + n + ")" + Path.GetExtension(part.Item2);
                existing = new MediaFireFile { QuickKey = NextId("quick-"), FolderKey = folderKey, Name = name, Content = part.Item3 };
                _mediaFireFiles.Add(existing);
            }
            string key = NextId("upload-");
            _mediaFireUploads[key] = existing;
            MediaFireReply(call, action, HttpStatusCode.OK, new JObject { { "doupload", new JObject { { "result", 0 }, { "key", key } } } });
        }

        private static void MediaFireReply(Call call, string action, HttpStatusCode status, JObject response)
        {
            response["action"] = action;
            response["result"] = status == HttpStatusCode.OK ? "Success" : "Error";
            response["current_api_version"] = "1.5";
            call.Reply(status, new JObject { { "response", response } });
        }
    }
}
