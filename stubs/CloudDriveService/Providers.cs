// Stand-in for the cloud drive service (a host): the storage providers it offers. One entry per
// provider GUID that the UI's provider tables know (LoginProviderFactory2 and
// ProviderCatalog.ProviderFactory), named after the provider those tables map it to. The first GUID
// of each name is the provider shown; the others stay hidden, for drives made on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CloudDriveServiceStandIn
{
    internal static class Providers
    {
        public static readonly KeyValuePair<Guid, string>[] All =
        {
            Provider("{59520EC0-E855-43F4-A3DF-AC01F9CB3B3F}", "Local"),
            Provider("{38B352A6-D5AD-4196-A83D-A6E6BE1D6D59}", "Local"),
            Provider("{0DFA1074-1F83-4EBC-B329-D2C7467360D2}", "Local"),
            Provider("{4BB90334-24A6-451A-98D9-46FE05547622}", "File Share"),
            Provider("{C18DE5D1-49BF-4FBE-9C0C-6EF4A5BCB5E9}", "File Share"),
            Provider("{b73615ad-7262-4a34-854e-903d6ee17a52}", "Google Cloud Storage"),
            Provider("{18A99C9A-9E81-42F9-9C4F-DA31E4224639}", "Google Cloud Storage"),
            Provider("{C402531A-A453-45C2-BE90-B2FD6349F248}", "Amazon S3"),
            Provider("{385FD1DA-48E9-4B0A-9D6A-0FF5FBA2172D}", "Amazon S3"),
            Provider("{813A4B97-BB14-4194-8B55-EFFCF08B0811}", "Microsoft Azure Storage"),
            Provider("{6E4568D7-D798-461A-80A2-C3E7B393E2EF}", "Microsoft Azure Storage"),
            Provider("{0FB61572-93DF-417A-85B7-F7ACD8EFA887}", "Microsoft OneDrive"),
            Provider("{5DEA045E-440C-4BD3-BA97-6A77E00B9EFC}", "Microsoft OneDrive"),
            Provider("{E3448246-B05E-47C5-B148-7E79D375535E}", "Microsoft OneDrive"),
            Provider("{ADBF00B8-AE76-45F9-BAC2-A82C92D75EC2}", "Microsoft OneDrive Business"),
            Provider("{F973C724-8AE1-44CF-8755-D590EF812040}", "Microsoft OneDrive Business"),
            Provider("{444ADDAC-BDAF-423B-8342-5E6117D4CC73}", "Box"),
            Provider("{8B8DCDEA-B3F8-4CC8-8CD7-1337EEF3EE0F}", "Dropbox"),
            Provider("{48C2E643-AF89-47F7-825F-3D818F9D1C6F}", "Dropbox"),
            Provider("{9A1BB230-53D1-49BE-B30A-5B6004CE6210}", "Amazon Cloud Drive"),
            Provider("{6937D1FC-FE39-4E3B-AD40-14694219917F}", "Amazon Cloud Drive"),
            Provider("{03F989EF-7D08-4A04-9B95-C4AE6050320B}", "Amazon Cloud Drive"),
            Provider("{389CB394-6D83-491E-81A9-81F0EAE15127}", "MediaFire"),
            Provider("{A2DABD1B-FE67-43B3-BCB4-B0ACC20AF7B1}", "Google Drive"),
            Provider("{67E2B4DB-6EA6-4E44-B924-2D2ED6932125}", "FTP"),
            Provider("{96AE3042-6AF1-4ABF-BC39-E4957D9FA628}", "FTP"),
            Provider("{9B6CC392-3F2A-4806-ABF3-D991726C6DDA}", "Backblaze B2"),
            Provider("{F374E161-8742-4DB5-8549-884363E85CB6}", "Rackspace Cloud Files"),
            Provider("{764EA3CE-D985-4CCE-8778-0312211712E4}", "OpenDrive"),
        };

        /// <summary>Whether the provider is the first of its name, the one the new-drive list shows.</summary>
        public static bool IsShown(KeyValuePair<Guid, string> provider)
        {
            return All.First(p => p.Value == provider.Value).Key == provider.Key;
        }

        private static KeyValuePair<Guid, string> Provider(string uid, string name)
        {
            return new KeyValuePair<Guid, string>(new Guid(uid), name);
        }
    }
}
