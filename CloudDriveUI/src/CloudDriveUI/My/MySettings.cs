using System.Configuration;

namespace CloudDriveUI
{
	/// <summary>
	/// Application settings read through My.SettingsAccess. The values come from the
	/// application's configuration file, or the defaults below when it sets none.
	/// </summary>
	internal sealed class MySettings : ApplicationSettingsBase
	{
		private static MySettings defaultInstance = (MySettings)Synchronized(new MySettings());

		public static MySettings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		/// <summary>
		/// Frame rate of the animations when the UI is hosted without its own main window.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("30")]
		public int Wss_AnimationFps
		{
			get
			{
				return (int)this["Wss_AnimationFps"];
			}
		}

		/// <summary>
		/// Hides the version text in the drive status.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("False")]
		public bool UI_NoVersion
		{
			get
			{
				return (bool)this["UI_NoVersion"];
			}
		}

		/// <summary>
		/// Keeps the drive selection bar vertical whatever the width.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("False")]
		public bool UI_VerticalOnly
		{
			get
			{
				return (bool)this["UI_VerticalOnly"];
			}
		}

		/// <summary>
		/// Lets a new drive be created without the forced encryption.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("False")]
		public bool NewDrive_NoForcedEncryption
		{
			get
			{
				return (bool)this["NewDrive_NoForcedEncryption"];
			}
		}
	}
}
