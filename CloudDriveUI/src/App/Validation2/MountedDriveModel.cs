/*
 * Pairs a mounted drive name with its cloud drive information.
 */
using CloudDriveComm.Info;

namespace App.Validation2
{
	internal sealed class MountedDriveModel
	{
		public string MountedDriveName { get; set; }
		public CloudDriveInfo CloudDrive { get; set; }
	}
}
