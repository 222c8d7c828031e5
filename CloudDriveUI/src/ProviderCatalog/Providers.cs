/*
 * Pairs each storage provider with a factory that builds that provider's metadata object and its
 * settings view. Every CreateSettingsView in this file returns null, so callers get no custom
 * settings control from these classes. Most CreateMetadata methods return a metadata object with
 * its constructor defaults. OpenDrive, FTP, Google Drive and Box instead set ChunkOrganization to
 * MultiFolder, and Google Drive also sets UrlSafeBase64 encoding. The factories hold no fields,
 * and each call builds a new object, so one caller's changes never reach another caller.
 */
using CloudDriveComm.Info.ProviderMetadata;
using System.Windows.Controls;

namespace ProviderCatalog
{
    internal sealed class AmazonCloudDriveProvider : App.Validation2.ProviderFactory
    {
        /// <summary>
        /// Returns null instead of a control, as every factory here does, so any caller that shows
        /// a settings view has to cope with receiving none.
        /// </summary>
        public UserControl CreateSettingsView()
        {
            return null;
        }

        /// <summary>
        /// Builds a new instance on each call and overrides none of its defaults.
        /// </summary>
        public ProviderMetadataBase CreateMetadata()
        {
            return new AmazonCloudDriveProviderMetadata();
        }
    }

    internal sealed class AmazonS3Provider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new AmazonS3ProviderMetadata();
        }
    }

    internal sealed class OpenDriveProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            OpenDriveProviderMetadata m = new OpenDriveProviderMetadata();
            // Replaces the constructor's chunk organization with MultiFolder. The FTP, Google
            // Drive and Box factories apply the same override using each metadata type's own
            // ChunkOrganizations enum.
            m.ChunkOrganization = OpenDriveProviderMetadata.ChunkOrganizations.MultiFolder;
            return m;
        }
    }

    internal sealed class RackspaceCloudFilesProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new RackspaceCloudFilesProviderMetadata();
        }
    }

    internal sealed class BackblazeB2Provider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new BackblazeB2ProviderMetadata();
        }
    }

    internal sealed class FtpProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            FtpProviderMetadata m = new FtpProviderMetadata();
            // Uses the same MultiFolder override as OpenDrive, taken from the FTP metadata type's
            // enum.
            m.ChunkOrganization = FtpProviderMetadata.ChunkOrganizations.MultiFolder;
            return m;
        }
    }

    internal sealed class GoogleDriveProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            GoogleDriveProviderMetadata m = new GoogleDriveProviderMetadata();
            // Google Drive is the only factory here that sets an encoding format. URL-safe Base64
            // replaces the standard alphabet's '+' and '/' with '-' and '_'.
            m.EncodingFormat = GoogleDriveProviderMetadata.EncodingFormats.UrlSafeBase64;
            m.ChunkOrganization = GoogleDriveProviderMetadata.ChunkOrganizations.MultiFolder;
            return m;
        }
    }

    internal sealed class MediaFireProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new MediaFireProviderMetadata();
        }
    }

    /// <summary>
    /// Returns the same metadata type with the same defaults as AmazonS3Provider, so CreateMetadata
    /// gives the same result from either factory.
    /// </summary>
    internal sealed class AmazonS3ProviderAlt : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new AmazonS3ProviderMetadata();
        }
    }

    /// <summary>
    /// Returns the same metadata type with the same defaults as AmazonCloudDriveProvider, so
    /// CreateMetadata gives the same result from either factory.
    /// </summary>
    internal sealed class AmazonCloudDriveProviderAlt : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new AmazonCloudDriveProviderMetadata();
        }
    }

    internal sealed class FileShareProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new FileShareProviderMetadata();
        }
    }

    internal sealed class LocalProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        /// <summary>
        /// Returns local-storage metadata with its constructor defaults and no chunk or encoding
        /// override.
        /// </summary>
        public ProviderMetadataBase CreateMetadata()
        {
            return new LocalProviderMetadata();
        }
    }

    internal sealed class DropboxProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new DropboxProviderMetadata();
        }
    }

    internal sealed class BoxProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            BoxProviderMetadata m = new BoxProviderMetadata();
            // Box gets the MultiFolder chunk override but no encoding override, unlike Google
            // Drive.
            m.ChunkOrganization = BoxProviderMetadata.ChunkOrganizations.MultiFolder;
            return m;
        }
    }

    /// <summary>
    /// DefaultProvider serves the second OneDrive provider, so its metadata is
    /// MicrosoftOneDrive2ProviderMetadata, as that provider's sign-in builds it.
    /// </summary>
    internal sealed class DefaultProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new MicrosoftOneDrive2ProviderMetadata();
        }
    }

    internal sealed class MicrosoftOneDriveBusinessProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        /// <summary>
        /// Returns a business-specific metadata type, separate from both OneDrive metadata types
        /// used by the neighbouring factories.
        /// </summary>
        public ProviderMetadataBase CreateMetadata()
        {
            return new MicrosoftOneDriveBusinessProviderMetadata();
        }
    }

    internal sealed class MicrosoftOneDriveProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        /// <summary>
        /// Returns MicrosoftOneDriveProviderMetadata, a different type from the
        /// MicrosoftOneDrive2ProviderMetadata built by DefaultProvider, so the two factories cannot
        /// stand in for each other.
        /// </summary>
        public ProviderMetadataBase CreateMetadata()
        {
            return new MicrosoftOneDriveProviderMetadata();
        }
    }

    internal sealed class MicrosoftAzureStorageProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        public ProviderMetadataBase CreateMetadata()
        {
            return new MicrosoftAzureStorageProviderMetadata();
        }
    }

    internal sealed class GoogleStorageProvider : App.Validation2.ProviderFactory
    {
        public UserControl CreateSettingsView()
        {
            return null;
        }

        /// <summary>
        /// Unlike GoogleDriveProvider, returns constructor defaults with no encoding or chunk
        /// organization override.
        /// </summary>
        public ProviderMetadataBase CreateMetadata()
        {
            return new GoogleStorageProviderMetadata();
        }
    }
}
