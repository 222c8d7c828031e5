/*
 * Holds a drive name, cloud drive info and shrink size info as settable properties.
 */
namespace App.Validation2
{
    internal sealed class MountSettings
    {
        public string MountedDriveName { get; set; }

        public CloudDriveComm.Info.CloudDriveInfo CloudDrive { get; set; }

        public CloudDriveComm.Info.ShrinkSizeInfo ShrinkSize { get; set; }
    }
}
