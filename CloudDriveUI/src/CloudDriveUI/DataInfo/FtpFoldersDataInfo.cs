/*
 * Represents a folder or file entry in a remote FTP listing, shown as a node of the base lazy
 * tree. Children are fetched through Comm1 using the node's FullPath and the FTP secret, which is
 * passed down to every child. The root node renames itself to the server's current folder on its
 * first load. Names matching CloudPartPattern are shown with a distinct icon and can never be
 * selected. A failed listing is stored in _error, which switches the icon and blocks selection of
 * that node.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderSecret;

namespace CloudDriveUI.DataInfo
{
    public sealed partial class FtpFoldersDataInfo : FolderDataInfo
    {

        public static readonly Regex CloudPartPattern;

        static FtpFoldersDataInfo()
        {
            // The pattern is unanchored and needs at least one character after the dash.
            // "cloudpart-a1" and "xcloudpart-a1" match; "cloudpart-" does not.
            CloudPartPattern = new Regex("cloudpart-(.+)", RegexOptions.Compiled);
        }

        /// <summary>
        /// A folder whose name matches CloudPartPattern holds an existing drive's storage.
        /// </summary>
        public FtpFoldersDataInfo(FolderDataInfo Parent, FolderInfo Folder, FtpProviderSecret Secret) : base(Parent, Folder.Name, Folder.IsDirectory)
        {
            // Folder.IsDirectory was already passed to the base as the expandable flag, so only
            // directories get a loading placeholder.
            _folder = Folder;
            _secret = Secret;
            _isCloudDriveFolder = CloudPartPattern.IsMatch(Folder.Name);
        }

        private FolderInfo _folder;

        private FtpProviderSecret _secret;

        private Exception _error;

        public override bool CanSelect
        {
            get
            {
                bool Result;
                // A root is selectable only after its listing succeeded. Other nodes are
                // selectable when they are directories with no recorded error.
                if (_isCloudDriveFolder)
                {
                    Result = false;
                }
                else if (IsRoot)
                {
                    Result = (_error == null && ItemsLoaded);
                }
                else
                {
                    Result = (_error == null && _folder.IsDirectory);
                }

                return Result;
            }
        }

        private bool _isCloudDriveFolder;

        public override ImageSource IconSource
        {
            get
            {
                ImageSource Result;
                // Checks run in priority order: error, then cloud folder, then open or closed
                // directory. Files get no icon. The open or closed choice follows IsExpanded,
                // whose change notification refreshes this property.
                if (_error != null)
                {
                    Result = Main.GetImageSource("critical_16.png");
                }
                else if (_isCloudDriveFolder)
                {
                    Result = Main.GetImageSource("CloudDrive_16.png");
                }
                else if (_folder.IsDirectory)
                {
                    if (IsExpanded)
                    {
                        Result = Main.GetImageSource("folder_open_16.png");
                    }
                    else
                    {
                        Result = Main.GetImageSource("folder_closed_16.png");
                    }
                }
                else
                {
                    Result = null;
                }

                return Result;
            }
        }

        protected override IEnumerable<FolderDataInfo> EnumerateChildren()
        {
            IEnumerable<FolderDataInfo> Result;
            try
            {
                // Lists the folder at FullPath. For the root, FullPath is still the name given at
                // construction, because it is renamed only after this call.
                Comm1.EnumerateFoldersResult enumerateFoldersResult = Comm1.Create().EnumerateFolders(new Guid("{96AE3042-6AF1-4ABF-BC39-E4957D9FA628}"), _secret.Serialize(), FullPath);
                if (IsRoot)
                {
                    // Changing the root's name changes FullPath for every descendant built
                    // afterwards.
                    Name = enumerateFoldersResult.CurrentFolder;
                }

                // Sorting on !IsDirectory puts directories (false) before files (true), each group
                // by name. ToArray builds the child nodes here rather than lazily when the base
                // copies the list.
                Result = (from a in enumerateFoldersResult.Folders
                          orderby !a.IsDirectory, a.Name
                          select new FtpFoldersDataInfo(this, a, _secret)).ToArray();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                // The error is recorded and announced, then rethrown. The base LoadItems then
                // installs an empty child list and shows the error dialog.
                _error = ex;
                OnChanged("");
                throw;
            }

            return Result;
        }
    }
}
