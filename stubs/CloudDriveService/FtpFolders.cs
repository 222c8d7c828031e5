// Stand-in for the cloud drive service (a host): how it lists a folder of an FTP server for the
// FTP login's folder browser (Comm1.EnumerateFolders). It signs in with the secret the login form
// built and lists the folder with the framework's FtpWebRequest. FTP and explicit FTPS only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderSecret;

namespace CloudDriveServiceStandIn
{
    internal static class FtpFolders
    {
        /// <summary>A line of a Unix-style listing: the type letter, seven more columns, the name.</summary>
        private static readonly Regex UnixLine = new Regex(@"^(?<type>[-dlbcps])\S*\s+\S+\s+\S+\s+\S+\s+\S+\s+\S+\s+\S+\s+\S+\s(?<name>.+)$");
        private static readonly Regex QuotedPath = new Regex("\"(?<path>(?:[^\"]|\"\")*)\"");

        /// <summary>
        /// Lists the folder at path: an absolute path, or one under the folder the login starts in
        /// ("" is that folder). The current folder is the folder's absolute path.
        /// </summary>
        public static Comm1.EnumerateFoldersResult Enumerate(FtpProviderSecret secret, string path)
        {
            if (secret.ConnectionType != FtpProviderSecret.ConnectionTypes.Ftp || secret.EncryptionType == FtpProviderSecret.EncryptionTypes.FtpSImplicit)
                throw new NotSupportedException("The service stand-in lists folders over FTP and explicit FTPS only.");

            // A relative path lies under the folder the login starts in, which PWD tells.
            string current = "";
            if (!(path ?? "").StartsWith("/"))
            {
                using (var response = Send(secret, "", WebRequestMethods.Ftp.PrintWorkingDirectory))
                    current = QuotedPath.Match(response.StatusDescription).Groups["path"].Value.Replace("\"\"", "\"").TrimEnd('/');
            }
            foreach (string name in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                current += "/" + name;
            if (current == "")
                current = "/";

            var folders = new List<FolderInfo>();
            using (var response = Send(secret, path, WebRequestMethods.Ftp.ListDirectoryDetails))
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var match = UnixLine.Match(line);
                    if (!match.Success)
                        continue;
                    string name = match.Groups["name"].Value;
                    if (match.Groups["type"].Value == "l")
                        name = name.Split(new[] { " -> " }, StringSplitOptions.None)[0];
                    if (name != "." && name != "..")
                        folders.Add(new FolderInfo { Name = name, IsDirectory = match.Groups["type"].Value == "d" });
                }
            }
            return new Comm1.EnumerateFoldersResult { CurrentFolder = current, Folders = folders };
        }

        private static FtpWebResponse Send(FtpProviderSecret secret, string path, string method)
        {
            // An absolute path starts at the server's root ("%2F"); each name is escaped, and the
            // trailing "/" makes the request work in the folder itself.
            var names = (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString);
            string uri = "ftp://" + secret.Host + (secret.Port == null ? "" : ":" + secret.Port) + "/"
                + ((path ?? "").StartsWith("/") ? "%2F" : "") + string.Concat(names.Select(n => n + "/"));
            var request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.UsePassive = secret.IsPassive;
            request.EnableSsl = secret.EncryptionType == FtpProviderSecret.EncryptionTypes.FtpSExplicit;
            if (secret.LoginType != FtpProviderSecret.LoginTypes.Anonymous && secret.UserName != null)
                request.Credentials = new NetworkCredential(secret.UserName, secret.Password ?? "", secret.Domain ?? "");
            if (secret.ClientCertificatePkcs12 != null)
                request.ClientCertificates.Add(new X509Certificate2(secret.ClientCertificatePkcs12, secret.ClientCertificatePassword));
            return (FtpWebResponse)request.GetResponse();
        }
    }
}
