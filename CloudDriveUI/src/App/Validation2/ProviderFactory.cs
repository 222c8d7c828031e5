using CloudDriveComm.Info.ProviderMetadata;
using System.Windows.Controls;

namespace App.Validation2
{
    /// <summary>
    /// Per-provider defaults for creating or attaching a drive, as ProviderCatalog.ProviderFactory
    /// hands them out.
    /// </summary>
    internal interface ProviderFactory
    {
        /// <summary>
        /// The provider's own settings view, or null when it has none.
        /// </summary>
        UserControl CreateSettingsView();

        /// <summary>
        /// A new metadata object with the provider's defaults, which the caller may change.
        /// </summary>
        ProviderMetadataBase CreateMetadata();
    }
}
