/*
 * Wraps OpenDrive's file endpoints: fetching info, resolving an id from a path, trashing,
 * deleting, moving and copying. Each method passes a delegate to the inherited RequestBlock, which
 * adds OAuth2 authorization and retries once after a token refresh. The delegate writes the JSON
 * body and reads the response. Methods that return an id take it from the File object in the
 * response.
 */
namespace CloudDriveService.Cloud.Providers.Apis.OpenDrive
{
    using CloudDriveComm.Info.ProviderSecret;
    using CloudDriveService.Cloud.Providers.Apis.OpenDrive.Info;
    using Newtonsoft.Json;
    using System;
    using System.Net;

    internal sealed class Files : OpenDriveOAuth2HttpApiBase
    {
        public Files(Token token) : base(token)
        {
        }

        /// <summary>
        /// Passes ReturnNull as the not-found behavior, as GetFileIdByPath does, while the trash,
        /// delete, move and copy calls pass ThrowException.
        /// </summary>
        public File GetFileInfo(string fileId) => base.RequestBlock<File>(this.GetFullUrl("/info.json/" + fileId), request => this.GetJsonResponse<File>(request), NotFoundBehavior.ReturnNull);

        public string GetFileIdByPath(string path)
        {
            return base.RequestBlock<string>(this.GetFullUrl("/idbypath.json"), delegate (HttpWebRequest request) {
                // Every request body here sends the literal session_id "OAUTH" alongside its
                // arguments.
                this.PostJson(request, new { session_id = "OAUTH", path = path }, "POST");
                return this.GetJsonResponse<File>(request).Id;
            }, NotFoundBehavior.ReturnNull);
        }

        public void TrashFile(string fileId)
        {
            RequestBlock(GetFullUrl("/trash.json"), request => {
                PostJson(request, new {
                    session_id = "OAUTH",
                    file_id = fileId
                }, "POST");
                this.GetAnyResponse(request);
            }, NotFoundBehavior.ThrowException);
        }

        public void RemoveFile(string fileId)
        {
            // Uses a full literal URL with OAUTH and the id as path segments and the DELETE
            // method, instead of GetFullUrl and POST.
            RequestBlock("https://dev.opendrive.com/api/v1/file.json/OAUTH/" + fileId, delegate (HttpWebRequest request) {
                this.PostJson(request, new {
                    session_id = "OAUTH",
                    file_id = fileId
                }, "DELETE");
                this.GetAnyResponse(request);
            }, NotFoundBehavior.ThrowException);
        }

        public string MoveFile(string sourceFileId, string destinationFolderId)
        {
            return base.RequestBlock<string>(this.GetFullUrl("/move_copy.json"), delegate (HttpWebRequest request) {
                // Same move_copy endpoint as CopyFile, but with move true and force always true;
                // CopyFile sends move false and takes force from overwriteIfExists.
                this.PostJson(request, new {
                    session_id = "OAUTH",
                    src_file_id = sourceFileId,
                    dst_folder_id = destinationFolderId,
                    move = true,
                    force = true
                }, "POST");
                File file = this.GetJsonResponse<File>(request);
                return file.Id;
            }, NotFoundBehavior.ThrowException);
        }

        public string CopyFile(string sourceFileId, string destinationFolderId, bool overwriteIfExists)
        {
            return base.RequestBlock<string>(this.GetFullUrl("/move_copy.json"), delegate (HttpWebRequest request) {
                this.PostJson(request, new {
                    session_id = "OAUTH",
                    src_file_id = sourceFileId,
                    dst_folder_id = destinationFolderId,
                    move = false,
                    force = overwriteIfExists
                }, "POST");
                return this.GetJsonResponse<File>(request).Id;
            }, NotFoundBehavior.ThrowException);
        }

        protected override Uri BaseUri
        {
            get
            {
                // A new Uri is built on every read of this property.
                return new Uri("https://dev.opendrive.com/api/v1/file");
            }
        }
    }
}
