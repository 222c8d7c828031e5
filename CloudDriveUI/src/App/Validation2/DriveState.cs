using System;
using CoveUtil.Info;

namespace App.Validation2
{
	/// <summary>
	/// The drive that the backed-up credentials belong to, as printed on the backup document.
	/// </summary>
	internal sealed class DriveState
	{
		public string DriveName { get; set; }
		public Guid DriveUid { get; set; }
		public DataSizeInfo DriveSize { get; set; }
		public string ProviderName { get; set; }
	}
}
