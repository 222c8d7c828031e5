/*
 * Keeps the UI's per-user settings in a store bound to a folder under the roaming application-data
 * directory, and supplies the folder used for error reports under common application data. Both
 * folders are resolved lazily and created on first access. The static constructor loads the single
 * settings item, creates a default one when none is stored, and upgrades it before use.
 */
using System;
using System.IO;
using CoveUtil.OmniStore;
using CoveUtil.OmniStore.Accessors;
using CloudDriveComm.Info.SettingsUI;

namespace CloudDriveUI
{
   public sealed class Settings
   {
      static readonly string SettingsDirectoryName = "StableBit CloudDrive";

      #region Store
      /// <summary>
      /// This initializer reads SettingsDirectory, which creates the folder first if needed, and it
      /// runs before the static constructor body.
      /// </summary>
      static Store StoreValue = Store.Create(true, false, SettingsDirectory, false, null, false, true);

      static Store Store
      {
         get { return StoreValue; }
      }
      #endregion


      private static DirectoryInfo SettingsDirectoryValue;
		public static DirectoryInfo SettingsDirectory
      {
         get
         {
            if (SettingsDirectoryValue == null)
            {
               SettingsDirectoryValue = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SettingsDirectoryName + @"\UI"));
               if (!SettingsDirectoryValue.Exists)
                  SettingsDirectoryValue.Create();
            }
            return SettingsDirectoryValue;
         }
      }

      private static DirectoryInfo ErrorReportDirectoryValue;
      public static DirectoryInfo ErrorReportDirectory
      {
         get
         {
            if (ErrorReportDirectoryValue == null)
            {
               // CommonApplicationData is shared by all users, unlike the per-user settings
               // folder.
               ErrorReportDirectoryValue = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SettingsDirectoryName + @"\UI\ErrorReports"));
               if (!ErrorReportDirectoryValue.Exists)
                  ErrorReportDirectoryValue.Create();
            }
            return ErrorReportDirectoryValue;
         }
      }

		public static readonly SingleItem<CloudDriveComm.Info.SettingsUI.Main> Main;
		
		static Settings()
		{
			Main = new SingleItem<CloudDriveComm.Info.SettingsUI.Main>(Store, true);
			if(Main.Item == null)
			{
				System.Diagnostics.Trace.TraceInformation("No CloudDrive UI settings, creating new...");
				Main.Item = new CloudDriveComm.Info.SettingsUI.Main();
			}
			// Upgrade runs on every load, including right after a default item has been created.
			Main.Item.Upgrade();
		}
   }
}
