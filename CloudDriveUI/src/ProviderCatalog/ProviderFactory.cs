/*
 * Maps a provider identifier to a new provider object. CreateProvider compares the id against
 * fixed GUID literals in turn and returns a fresh instance of the first matching class on each
 * call. Several ids map to the same class. An id that matches no literal yields null, so callers
 * must handle a null result.
 */
using System;

namespace ProviderCatalog
{
    sealed class ProviderFactory
    {
        /// <summary>
        /// Each class returned below must be convertible to App.Validation2.ProviderFactory for
        /// this method to compile.
        /// </summary>
        public static App.Validation2.ProviderFactory CreateProvider(Guid ProviderId)
        {
            // Guid equality compares values, so letter case and braces in the literals do not
            // affect matching; the lower-case literal below matches the same id written in upper
            // case.
            if (ProviderId == new Guid("{59520EC0-E855-43F4-A3DF-AC01F9CB3B3F}") ||
                ProviderId == new Guid("{38B352A6-D5AD-4196-A83D-A6E6BE1D6D59}") ||
                ProviderId == new Guid("{0DFA1074-1F83-4EBC-B329-D2C7467360D2}"))
            {
                return new LocalProvider();
            }
            if (ProviderId == new Guid("{4BB90334-24A6-451A-98D9-46FE05547622}") ||
                ProviderId == new Guid("{C18DE5D1-49BF-4FBE-9C0C-6EF4A5BCB5E9}"))
            {
                return new FileShareProvider();
            }
            // Each literal is parsed with new Guid on every call, so the work grows with how far
            // down the matching branch lies, and an unknown id parses every literal before falling
            // through.
            if (ProviderId == new Guid("{b73615ad-7262-4a34-854e-903d6ee17a52}") ||
                ProviderId == new Guid("{18A99C9A-9E81-42F9-9C4F-DA31E4224639}"))
            {
                return new GoogleStorageProvider();
            }
            if (ProviderId == new Guid("{C402531A-A453-45C2-BE90-B2FD6349F248}"))
            {
                return new AmazonS3Provider();
            }
            if (ProviderId == new Guid("{813A4B97-BB14-4194-8B55-EFFCF08B0811}") ||
                ProviderId == new Guid("{6E4568D7-D798-461A-80A2-C3E7B393E2EF}"))
            {
                return new MicrosoftAzureStorageProvider();
            }
            if (ProviderId == new Guid("{0FB61572-93DF-417A-85B7-F7ACD8EFA887}"))
            {
                return new MicrosoftOneDriveProvider();
            }
            if (ProviderId == new Guid("{5DEA045E-440C-4BD3-BA97-6A77E00B9EFC}") ||
                ProviderId == new Guid("{E3448246-B05E-47C5-B148-7E79D375535E}"))
            {
                return new DefaultProvider();
            }
            if (ProviderId == new Guid("{ADBF00B8-AE76-45F9-BAC2-A82C92D75EC2}") ||
                ProviderId == new Guid("{F973C724-8AE1-44CF-8755-D590EF812040}"))
            {
                return new MicrosoftOneDriveBusinessProvider();
            }
            if (ProviderId == new Guid("{444ADDAC-BDAF-423B-8342-5E6117D4CC73}"))
            {
                return new BoxProvider();
            }
            if (ProviderId == new Guid("{8B8DCDEA-B3F8-4CC8-8CD7-1337EEF3EE0F}") ||
                ProviderId == new Guid("{48C2E643-AF89-47F7-825F-3D818F9D1C6F}"))
            {
                return new DropboxProvider();
            }
            // Two ids lead to AmazonCloudDriveProviderAlt and one separate id to
            // AmazonCloudDriveProvider; because the first match returns, an id listed in two
            // branches would always get the earlier one.
            if (ProviderId == new Guid("{6937D1FC-FE39-4E3B-AD40-14694219917F}") ||
                ProviderId == new Guid("{03F989EF-7D08-4A04-9B95-C4AE6050320B}"))
            {
                return new AmazonCloudDriveProviderAlt();
            }
            if (ProviderId == new Guid("{9A1BB230-53D1-49BE-B30A-5B6004CE6210}"))
            {
                return new AmazonCloudDriveProvider();
            }
            if (ProviderId == new Guid("{385FD1DA-48E9-4B0A-9D6A-0FF5FBA2172D}"))
            {
                return new AmazonS3ProviderAlt();
            }
            if (ProviderId == new Guid("{389CB394-6D83-491E-81A9-81F0EAE15127}"))
            {
                return new MediaFireProvider();
            }
            if (ProviderId == new Guid("{A2DABD1B-FE67-43B3-BCB4-B0ACC20AF7B1}"))
            {
                return new GoogleDriveProvider();
            }
            if (ProviderId == new Guid("{67E2B4DB-6EA6-4E44-B924-2D2ED6932125}") ||
                ProviderId == new Guid("{96AE3042-6AF1-4ABF-BC39-E4957D9FA628}"))
            {
                return new FtpProvider();
            }
            if (ProviderId == new Guid("{9B6CC392-3F2A-4806-ABF3-D991726C6DDA}"))
            {
                return new BackblazeB2Provider();
            }
            if (ProviderId == new Guid("{F374E161-8742-4DB5-8549-884363E85CB6}"))
            {
                return new RackspaceCloudFilesProvider();
            }
            if (ProviderId == new Guid("{764EA3CE-D985-4CCE-8778-0312211712E4}"))
            {
                return new OpenDriveProvider();
            }
            // Any id not listed above reaches here and gets null rather than an exception.
            return null;
        }
    }
}
