/*
 * Holds a kind, an array of id strings and a space value chosen from the nested IdSpaces enum.
 */
namespace CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info
{
    internal sealed class GenerateIds
    {
        public string kind;
        public IdSpaces space;
        public string[] ids;

        public enum IdSpaces
        {
            drive,
            appDataFolder
        }
    }
}
