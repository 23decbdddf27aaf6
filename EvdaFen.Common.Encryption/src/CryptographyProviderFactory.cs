/*
 * Maps an EncryptionAlgorithm value to a new provider built with the given configuration. Only
 * AES256 is handled, so None or any undefined value throws ArgumentOutOfRangeException.
 */
using System;

namespace EvdaFen.Common.Encryption
{
    public class CryptographyProviderFactory
    {
        public static EncryptionAlgorithm GetDefaultEncryptionAlgorithm => EncryptionAlgorithm.AES256;

        public static ICryptographyProvider Create(EncryptionAlgorithm encryptionAlgorithm, IEncryptionProviderConfiguration configuration)
        {
            if (encryptionAlgorithm == EncryptionAlgorithm.AES256) return new Aes256CryptographyProvider(configuration);
            throw new ArgumentOutOfRangeException(nameof(encryptionAlgorithm), "Invalid algorithm specified");
        }
    }
}
