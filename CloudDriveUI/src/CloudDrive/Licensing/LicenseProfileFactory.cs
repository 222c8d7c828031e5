/*
 * Builds the ImageAppInfo used for licensing: registry name, executing assembly version, display
 * name, an initial status of None, and four https URIs. All four URIs use a host chosen from two
 * registry values under one key. A nonzero LocalHost selects the local host; failing that, a
 * nonzero BetaHost selects the beta host. Otherwise, or if reading the registry throws, the
 * default host is used.
 */
using Microsoft.Win32;
using System;
using System.Reflection;
using App.Licensing;
using CloudDriveUI.My.Resources;

namespace CloudDrive.Licensing
{
    internal sealed class LicenseProfileFactory
    {
        private static string Host
        {
            get
            {
                try
                {
                    RegistryKey local = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\StableBit\License");
                    if ((local != null))
                    {
                        // GetValue returns the default 0 when the value is missing; a value that
                        // is not a DWORD makes the int? cast throw, which the catch below turns
                        // into the default host.
                        int? localHost = ((int?)local.GetValue("LocalHost", 0));
                        if (localHost != null && (int)localHost != 0)
                        {
                            return "cloud-local.vendor.example:4443";
                        }
                    }
                    // BetaHost is consulted only when LocalHost is absent or zero.
                    RegistryKey betaHost = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\StableBit\License");
                    if ((betaHost != null))
                    {
                        int? num2 = ((int?)betaHost.GetValue("BetaHost", 0));
                        if (num2 != null && (int)num2 != 0)
                        {
                            return "beta.vendor.example";
                        }
                    }
                }
                catch (Exception)
                {
                }
                return "vendor.example";
            }
        }

        public static ImageAppInfo Create()
        {
            ImageAppInfo appInfo = new ImageAppInfo();
            appInfo.SetRegistryName("StableBit CloudDrive");
            appInfo.SetVersion(Assembly.GetExecutingAssembly().GetName().Version);
            appInfo.SetDisplayName(ResourceUI.LicenseProfile_Create);
            appInfo.SetStatus(AppInfo.LicenseStatus.None);
            // Each use of Host reads the registry again.
            appInfo.SetSupportUri(new Uri("https://" + Host + "/buy/clouddrive"));
            appInfo.SetHomeUri(new Uri("https://" + Host + "/license"));
            appInfo.SetInfoUri(new Uri("https://" + Host + "/support/clouddrive"));
            appInfo.SetUpdateUri(new Uri("https://" + Host + "/license/clouddrive"));
            return appInfo;
        }
    }
}
