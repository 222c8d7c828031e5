// Stand-in for the Rebex certificate library (not served): loads a PKCS #12 (.pfx, .p12) file with
// the framework's X509 classes; a wrong password or a damaged file throws.
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
    public sealed class CertificateChain
    {
        private CertificateChain(X509Certificate2Collection certificates)
        {
            Certificates = certificates;
        }

        public X509Certificate2Collection Certificates { get; }

        public static CertificateChain LoadPfx(byte[] data, string password)
        {
            var certificates = new X509Certificate2Collection();
            certificates.Import(data, password, X509KeyStorageFlags.DefaultKeySet);
            return new CertificateChain(certificates);
        }
    }
}
