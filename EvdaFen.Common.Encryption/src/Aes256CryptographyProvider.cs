/*
 * Encrypts and decrypts strings through the byte-array overloads of RijndaelSimple, using the
 * configured EncryptionKey as the pass phrase. The salt from CreateSalt must be kept and passed
 * unchanged to Decrypt, because the key and IV are derived from it.
 */
using System;

namespace EvdaFen.Common.Encryption
{
    public class Aes256CryptographyProvider : ICryptographyProvider
    {
        private readonly IEncryptionProviderConfiguration encryptionProviderConfiguration;
        /// <summary>
        /// RijndaelSimple divides this by 8, which gives a 32-byte key.
        /// </summary>
        private const Int16 KeySize = 256;
        private const int SaltByteSize = 32;

        public Aes256CryptographyProvider(IEncryptionProviderConfiguration encryptionProviderConfiguration)
        {
            this.encryptionProviderConfiguration = encryptionProviderConfiguration;
        }

        public Byte[] CreateSalt()
        {
            return CryptographyHelper.CreateSalt(SaltByteSize);
        }

        public byte[] Encrypt(byte[] salt, string plainText)
        {
            return RijndaelSimple.Encrypt(plainText, encryptionProviderConfiguration.EncryptionKey, salt, KeySize);
        }

        public string Decrypt(byte[] salt, byte[] cipherText)
        {
            return RijndaelSimple.Decrypt(cipherText, encryptionProviderConfiguration.EncryptionKey, salt, KeySize);
        }
    }
}
