using System;
using System.Net;
using CloudDriveService.Cloud.Providers.Apis.GoogleDrive;
using Newtonsoft.Json;
using Xunit;
using B2 = CloudDriveService.Cloud.Providers.Apis.BackblazeB2.Info;
using Dropbox = CloudDriveService.Cloud.Providers.Apis.Dropbox.Objects;
using Drive = CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info;

namespace CloudDrive.Tests.Service
{
    public class ProviderReplyClassTests
    {
        [Fact]
        public void RepliesOfGoogleDriveBackblazeB2AndDropboxAreRead()
        {
            var list = JsonConvert.DeserializeObject<Drive.FileList>("{\"kind\":\"drive#fileList\",\"nextPageToken\":\"p2\",\"files\":[{\"id\":\"f1\",\"name\":\"a.txt\",\"mimeType\":\"text/plain\",\"parents\":[\"root\"],\"size\":\"12\",\"modifiedTime\":\"2020-01-02T03:04:05Z\"}]}");
            Assert.Equal("p2", list.nextPageToken);
            Assert.Equal("a.txt", list.files[0].name);
            Assert.Equal(12UL, list.files[0].size);
            Assert.Equal(new[] { "root" }, list.files[0].parents);

            var error = JsonConvert.DeserializeObject<Drive.ErrorWrapper>("{\"error\":{\"code\":403,\"message\":\"Abusive\",\"errors\":[{\"domain\":\"global\",\"reason\":\"cannotDownloadAbusiveFile\",\"message\":\"Abusive\"}]}}");
            var blocked = new GoogleDriveAbusiveFileException((HttpStatusCode)error.error.code, null, error.error.errors[0]);
            Assert.Equal(HttpStatusCode.Forbidden, blocked.StatusCode);
            Assert.Equal("cannotDownloadAbusiveFile", blocked.ErrorInstance.reason);

            var files = JsonConvert.DeserializeObject<B2.FileList>("{\"files\":[{\"fileId\":\"4_z1\",\"fileName\":\"a.txt\",\"contentLength\":12,\"action\":\"upload\",\"uploadTimestamp\":1577934245000}],\"nextFileName\":\"b.txt\"}");
            Assert.Equal("a.txt", files.files[0].fileName);
            Assert.Equal(12UL, files.files[0].contentLength);
            Assert.Equal("b.txt", files.nextFileName);

            var item = JsonConvert.DeserializeObject<Dropbox.Item>("{\".tag\":\"file\",\"name\":\"a.txt\",\"id\":\"id:1\",\"size\":12,\"server_modified\":\"2020-01-02T03:04:05Z\"}");
            Assert.Equal("file", item.tag);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), item.server_modified);
        }
    }
}
