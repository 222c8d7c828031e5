// Stand-in for the maker's CloudDriveComm library: the public key that a drive created without
// encryption is obfuscated with. The real library's key can't be had, so this one is all zeros;
// nothing is encrypted by the service stand-in.
namespace CloudDriveComm.Info
{
    public static class Key
    {
        public static readonly byte[] PublicKey = new byte[32];
    }
}
