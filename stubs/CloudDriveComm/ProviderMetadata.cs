// Stand-in for the maker's CloudDriveComm library: what a cloud drive keeps about itself on its provider
// (CloudDriveComm.Info.ProviderMetadata).
using System;
using Newtonsoft.Json;

namespace CloudDriveComm.Info.ProviderMetadata
{
    /// <summary>
    /// The layout and encryption of a drive on its provider. A provider's own subclass adds what
    /// only it needs; the text from Serialize names the subclass, so Deserialize gives it back.
    /// </summary>
    public abstract class ProviderMetadataBase
    {
        public enum EncryptionTypes
        {
            None,
            /// <summary>
            /// Encrypted with a key everyone has, so the data only looks random.
            /// </summary>
            Obfuscate,
            Key,
            Passphrase,
        }

        public enum EncryptionAlgorithms
        {
            NONE,
            AES128,
            AES256,
            Aes256CbcZeroIV,
        }

        public enum KeyTypes
        {
            Application,
            Hkdf,
        }

        public enum ChecksumAlgorithms
        {
            None,
            SHA1,
            CRC64,
            HkdfSha256,
        }

        /// <summary>
        /// How a provider's chunks are spread over its folders.
        /// </summary>
        public enum ChunkOrganizations
        {
            SingleFolder,
            MultiFolder,
        }

        private static readonly JsonSerializerSettings TextSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        public string Name { get; set; }
        public Guid ProviderUid { get; set; }
        public ulong Size { get; set; }
        public uint BlockSize { get; set; }
        public ulong ChunkSize { get; set; }
        public ulong ChunkCacheSizeHint { get; set; }
        public ulong ChecksumBlockSize { get; set; }
        public uint ChunkDuplicationCount { get; set; }
        public bool IsReadOnly { get; set; }
        public ChecksumAlgorithms ChecksumAlgorithm { get; set; }
        public KeyTypes KeyType { get; set; }
        public EncryptionTypes EncryptionType { get; set; }
        public EncryptionAlgorithms EncryptionAlgorithm { get; set; }
        public int EncryptionPhraseIterations { get; set; }
        public byte[] EncryptionPhraseSalt { get; set; }
        public byte[] HkdfSalt { get; set; }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this, typeof(ProviderMetadataBase), TextSettings);
        }

        public static ProviderMetadataBase Deserialize(string text)
        {
            return JsonConvert.DeserializeObject<ProviderMetadataBase>(text, TextSettings);
        }
    }

    public sealed class AmazonCloudDriveProviderMetadata : ProviderMetadataBase { }
    public sealed class AmazonS3ProviderMetadata : ProviderMetadataBase { }
    public sealed class BackblazeB2ProviderMetadata : ProviderMetadataBase { }
    public sealed class DropboxProviderMetadata : ProviderMetadataBase { }
    public sealed class FileShareProviderMetadata : ProviderMetadataBase { }
    public sealed class LocalProviderMetadata : ProviderMetadataBase { }
    public sealed class MediaFireProviderMetadata : ProviderMetadataBase { }
    public sealed class MicrosoftAzureStorageProviderMetadata : ProviderMetadataBase { }
    public sealed class MicrosoftOneDriveProviderMetadata : ProviderMetadataBase { }
    public sealed class MicrosoftOneDrive2ProviderMetadata : ProviderMetadataBase { }
    public sealed class MicrosoftOneDriveBusinessProviderMetadata : ProviderMetadataBase { }
    public sealed class GoogleStorageProviderMetadata : ProviderMetadataBase { }
    public sealed class RackspaceCloudFilesProviderMetadata : ProviderMetadataBase { }

    public sealed class BoxProviderMetadata : ProviderMetadataBase
    {
        public ChunkOrganizations ChunkOrganization { get; set; }
    }

    public sealed class FtpProviderMetadata : ProviderMetadataBase
    {
        public ChunkOrganizations ChunkOrganization { get; set; }
    }

    public sealed class OpenDriveProviderMetadata : ProviderMetadataBase
    {
        public ChunkOrganizations ChunkOrganization { get; set; }
    }

    public sealed class GoogleDriveProviderMetadata : ProviderMetadataBase
    {
        /// <summary>
        /// How chunk names are encoded in file names.
        /// </summary>
        public enum EncodingFormats
        {
            Base64,
            UrlSafeBase64,
        }

        public ChunkOrganizations ChunkOrganization { get; set; }
        public EncodingFormats EncodingFormat { get; set; }
    }
}
