/*
 * Holds a drive name and a Guid for the drive, exposed through properties that read and write the
 * backing fields with no checks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.UI.Parts;
namespace App.Validation2
{
	sealed class DriveIdentity
	{
		string driveName;
		/// <summary>
		/// Until DriveUid is set this stays Guid.Empty, and driveName stays null.
		/// </summary>
		Guid driveUid;
		public string DriveName
		{
			get
			{
				return driveName;
			}
			set
			{
				driveName = value;
			}
		}
		public Guid DriveUid
		{
			get
			{
				return driveUid;
			}
			set
			{
				driveUid = value;
			}
		}
	}
}
