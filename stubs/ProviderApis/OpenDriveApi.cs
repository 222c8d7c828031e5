// Stand-in for the provider web APIs (hosts): OpenDrive's file calls (info, id by path, trash,
// remove, move and copy) over folders and files kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ProviderApis
{
    public sealed partial class ProviderApiServer
    {
        /// <summary>
        /// The id of the root folder.
        /// </summary>
        public const string OpenDriveRootId = "0";

        private readonly List<OpenDriveItem> _openDriveItems = new List<OpenDriveItem>();

        private sealed class OpenDriveItem
        {
            public string Id;
            public string Name;
            public string FolderId;
            public bool IsFolder;
            public bool Trashed;
            public byte[] Content;
        }

        /// <summary>
        /// Adds the folders of the path ("/a/b") that are missing; returns the last one's id.
        /// </summary>
        public string AddOpenDriveFolder(string path)
        {
            lock (_lock)
            {
                string folderId = OpenDriveRootId;
                foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var folder = _openDriveItems.FirstOrDefault(i => i.IsFolder && i.FolderId == folderId && i.Name == name);
                    if (folder == null)
                        _openDriveItems.Add(folder = new OpenDriveItem { Id = NextId("folder-"), Name = name, FolderId = folderId, IsFolder = true });
                    folderId = folder.Id;
                }
                return folderId;
            }
        }

        /// <summary>
        /// Adds a file at the path ("/a/b.txt"), with its folders; returns its id.
        /// </summary>
        public string AddOpenDriveFile(string path, byte[] content)
        {
            int slash = path.LastIndexOf('/');
            string folderId = AddOpenDriveFolder(path.Substring(0, slash + 1));
            lock (_lock)
            {
                var file = new OpenDriveItem { Id = NextId("file-"), Name = path.Substring(slash + 1), FolderId = folderId, Content = content };
                _openDriveItems.Add(file);
                return file.Id;
            }
        }

        /// <summary>
        /// The path of the file or folder ("/a/b.txt"), with " (trashed)" after a trashed file;
        /// null once it is removed.
        /// </summary>
        public string GetOpenDrivePath(string id)
        {
            lock (_lock)
            {
                var item = _openDriveItems.FirstOrDefault(i => i.Id == id);
                return item == null ? null : OpenDrivePath(item) + (item.Trashed ? " (trashed)" : "");
            }
        }

        private string OpenDrivePath(OpenDriveItem item)
        {
            string path = "";
            for (var at = item; at != null; at = _openDriveItems.FirstOrDefault(i => i.Id == at.FolderId))
                path = "/" + at.Name + path;
            return path;
        }

        // /api/v1/file/{call}.json[/id] and /api/v1/file.json/{session}/{id}
        private void OpenDrive(Call call)
        {
            string[] path = call.Segments.Skip(2).ToArray();
            if (path.Length == 3 && path[0] == "file.json" && call.Method == "DELETE")
            {
                var removed = OpenDriveFile(call, path[2]);
                if (removed != null)
                {
                    _openDriveItems.Remove(removed);
                    call.Reply(HttpStatusCode.OK, new { });
                }
                return;
            }
            string action = path.Length > 1 && path[0] == "file" ? path[1] : null;
            if (action == "info.json" && path.Length == 3 && call.Method == "GET")
            {
                var file = OpenDriveFile(call, path[2]);
                if (file != null)
                    call.Reply(HttpStatusCode.OK, OpenDriveJson(file));
            }
            else if (action == "idbypath.json" && call.Method == "POST")
            {
                string wanted = (string)call.Json["path"];
                var file = _openDriveItems.FirstOrDefault(i => !i.IsFolder && !i.Trashed && OpenDrivePath(i) == "/" + wanted.TrimStart('/'));
                if (file == null)
                    call.Reply(HttpStatusCode.NotFound, new { error = new { code = 404, message = "File not found" } });
                else
                    call.Reply(HttpStatusCode.OK, new { FileId = file.Id });
            }
            else if (action == "trash.json" && call.Method == "POST")
            {
                var file = OpenDriveFile(call, (string)call.Json["file_id"]);
                if (file != null)
                {
                    file.Trashed = true;
                    call.Reply(HttpStatusCode.OK, new { });
                }
            }
            else if (action == "move_copy.json" && call.Method == "POST")
                OpenDriveMoveCopy(call);
            else
                call.Reply(HttpStatusCode.NotFound, new { error = new { code = 404, message = "No such call" } });
        }

        /// <summary>
        /// dst_folder_id is where the file goes; a file of that name there is replaced only with
        /// force, else the call fails with 409.
        /// </summary>
        private void OpenDriveMoveCopy(Call call)
        {
            var body = call.Json;
            var file = OpenDriveFile(call, (string)body["src_file_id"]);
            if (file == null)
                return;
            string destinationId = (string)body["dst_folder_id"];
            if (destinationId == null || (destinationId != OpenDriveRootId && !_openDriveItems.Any(i => i.IsFolder && i.Id == destinationId)))
            {
                call.Reply(HttpStatusCode.BadRequest, new { error = new { code = 400, message = "dst_folder_id does not name a folder" } });
                return;
            }
            var existing = _openDriveItems.FirstOrDefault(i => i != file && !i.IsFolder && i.FolderId == destinationId && i.Name == file.Name);
            if (existing != null && !(bool)body["force"])
            {
                call.Reply(HttpStatusCode.Conflict, new { error = new { code = 409, message = "A file of that name exists in the folder" } });
                return;
            }
            if (existing != null)
                _openDriveItems.Remove(existing);
            if (!(bool)body["move"])
                _openDriveItems.Add(file = new OpenDriveItem { Id = NextId("file-"), Name = file.Name, Content = file.Content });
            file.FolderId = destinationId;
            call.Reply(HttpStatusCode.OK, OpenDriveJson(file));
        }

        private OpenDriveItem OpenDriveFile(Call call, string id)
        {
            var file = _openDriveItems.FirstOrDefault(i => !i.IsFolder && i.Id == id);
            if (file == null)
                call.Reply(HttpStatusCode.NotFound, new { error = new { code = 404, message = "File not found" } });
            return file;
        }

        private static object OpenDriveJson(OpenDriveItem file)
        {
            return new { FileId = file.Id, Name = file.Name, Size = file.Content.Length, ParentId = file.FolderId, Trashed = file.Trashed };
        }
    }
}
