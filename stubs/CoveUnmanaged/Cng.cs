// Stand-in for the maker's native library CoveUnmanaged: random bytes from the platform's
// cryptographic generator, where the real one calls Windows CNG.
using System.Security.Cryptography;

namespace CoveUnmanaged
{
    public static class Cng
    {
        public static byte[] GenRandom(int length)
        {
            var bytes = new byte[length];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(bytes);
            return bytes;
        }
    }
}
