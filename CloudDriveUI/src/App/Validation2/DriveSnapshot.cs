/*
 * Mutable holder grouping one drive's id, options, provider details, info and active flag; it has
 * no behavior.
 */
using System;
using CloudDriveComm.Info;

namespace App.Validation2
{
	internal sealed class DriveSnapshot
	{
		public Guid DriveId;

		public CloudDriveOptions Options;

		public ProviderInfo Provider;

		public CloudDriveInfo Info;

		public bool IsActive;
	}
}
