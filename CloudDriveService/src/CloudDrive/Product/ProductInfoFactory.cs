/*
 * Builds the activation status that describes the product: fixed edition and display text, the
 * running assembly's version, a Technical level, four web links, and a licensed flag from
 * application settings. Every link is built on a host that registry flags choose, so one
 * machine-wide setting redirects all of them.
 */
using System;
using System.Reflection;

namespace CloudDrive.Product
{
    internal static class ProductInfoFactory
    {
        /// <summary>
        /// Picks the host on each read, with no caching. A key or value that is missing gives 0 or
        /// null and falls through to the default. A value that is not an integer makes the cast
        /// throw, and the empty catch then also gives the default.
        /// </summary>
        private static string Host
        {
            get
            {
                try
                {
                    int? num = (int?)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\StableBit\\License")?.GetValue("LocalHost", 0);
                    if (num.HasValue && num != 0)
                    {
                        return "cloud-local.vendor.example:4443";
                    }
                    // LocalHost is checked first, so when both flags are nonzero the local host
                    // wins over the beta host.
                    int? num2 = (int?)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\StableBit\\License")?.GetValue("BetaHost", 0);
                    if (num2.HasValue && num2 != 0)
                    {
                        return "beta.vendor.example";
                    }
                }
                catch
                {
                }
                return "vendor.example";
            }
        }

        public static Activation.ActivationStatus Create()
        {
            Activation.ActivationStatus productInfo = new Activation.ActivationStatus();
            productInfo.Edition = "Vendor CloudDrive";
            productInfo.DisplayName = "A secure virtual hard drive, powered by the cloud.";
            productInfo.BuildVersion = Assembly.GetExecutingAssembly().GetName().Version;
            productInfo.Level = Activation.ProductInfo.ProductLevel.Technical;
            // Each link reads the registry again, so a flag changed while this runs could give the
            // links different hosts.
            productInfo.UpdateUrl = new Uri("https://" + ProductInfoFactory.Host + "/buy/clouddrive");
            productInfo.HomeUrl = new Uri("https://" + ProductInfoFactory.Host + "/license");
            productInfo.SupportUrl = new Uri("https://" + ProductInfoFactory.Host + "/support/clouddrive");
            productInfo.DownloadUrl = new Uri("https://" + ProductInfoFactory.Host + "/license/clouddrive");
            // IsLicensed copies the Http_Legacy10 application setting as it stands.
            productInfo.IsLicensed = CloudDriveService.Properties.Settings.Default.Http_Legacy10;
            return productInfo;
        }
    }
}
