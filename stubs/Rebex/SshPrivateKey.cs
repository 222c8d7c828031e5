// Stand-in for the Rebex SSH library (not served): reads an SSH private key (OpenSSH, PKCS #8 or
// PuTTY) with SSH.NET; a wrong password or an unknown format throws.
using System.IO;
using Renci.SshNet;

namespace Rebex.Net
{
    public sealed class SshPrivateKey
    {
        public SshPrivateKey(byte[] data, string password)
        {
            using (var stream = new MemoryStream(data))
                Key = new PrivateKeyFile(stream, string.IsNullOrEmpty(password) ? null : password);
        }

        public PrivateKeyFile Key { get; }
    }
}
