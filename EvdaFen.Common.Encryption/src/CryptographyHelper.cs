/*
 * Fills a new array of the requested length with random bytes from the platform's cryptographic
 * generator, for use as salts.
 */
using System.Security.Cryptography;

namespace EvdaFen.Common.Encryption
{
    internal class CryptographyHelper
    {
        internal static byte[] CreateSalt(int saltByteSize)
        {
            var rngCryptoServiceProvider = new RNGCryptoServiceProvider();
            var salt = new byte[saltByteSize];
            rngCryptoServiceProvider.GetBytes(salt);
            return salt;
        }
    }
}
