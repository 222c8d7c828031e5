/*
 * Exposes the app settings through one static property that returns MySettings.Default on every
 * read.
 */
using System.ComponentModel.Design;
using System.Diagnostics;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.My
{
	[DebuggerNonUserCode]
	[StandardModule]
	[HideModuleName]
	internal sealed class SettingsAccess
	{
		[HelpKeyword("My.Settings")]
		internal static CloudDriveUI.MySettings Settings
		{
			get
			{
				return CloudDriveUI.MySettings.Default;
			}
		}
	}
}
