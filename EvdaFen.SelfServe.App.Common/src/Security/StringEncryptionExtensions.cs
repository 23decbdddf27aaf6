/*
 * String extension methods that encrypt text to Base64 and decrypt it back using AES with a
 * 256-bit key in CBC mode. The caller's key string is UTF-8 encoded and hashed with SHA-256, then
 * run through PBKDF2 with 1000 iterations and a fixed salt to derive both the AES key and the IV.
 * Encrypt and Decrypt repeat the same derivation, so a string round-trips only when both calls use
 * the same key string. Null or empty input comes back unchanged from both, and Decrypt returns an
 * empty string on any failure.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvdaFen.SelfServe.App.Common.Security
{
    public static class StringEncryptionExtensions
    {
        public static string Encrypt(this string input, string key)
        {
            // Null and empty pass through as they are, so Decrypt sees them again unchanged and
            // the round trip still holds.
            if (string.IsNullOrEmpty(input))
                return input;

            byte[] encryptedBytes;
            var plainBytes = Encoding.UTF8.GetBytes(input);
            // A null key makes GetBytes throw; Encrypt has no catch, so the exception reaches the
            // caller.
            var keyBytes = Encoding.UTF8.GetBytes(key);

            // SHA-256 always gives 32 bytes, so any key length, even a one-character key, becomes
            // a fixed-size input for the derivation below.
            keyBytes = SHA256.Create().ComputeHash(keyBytes);

            encryptedBytes = AES_Encrypt(plainBytes, keyBytes);

            // With the default PKCS7 padding, 5 plaintext bytes become one 16-byte block, which is
            // 24 Base64 characters; exactly 16 bytes add a full padding block, giving 32 bytes and
            // 44 characters.
            var encryptedText = Convert.ToBase64String(encryptedBytes);

            return encryptedText;
        }

        public static string Decrypt(this string input, string key)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            try
            {
                // Invalid Base64 throws here and is caught below.
                var encryptedBytes = Convert.FromBase64String(input);
                var keyBytes = Encoding.UTF8.GetBytes(key);
                keyBytes = SHA256.Create().ComputeHash(keyBytes);
                var plainBytes = AES_Decrypt(encryptedBytes, keyBytes);

                var plainText = Encoding.UTF8.GetString(plainBytes);

                return plainText;
            }
            catch (Exception)
            {
                // An empty result means either failure or empty input; callers cannot tell the two
                // apart.
                return string.Empty;
            }
        }

        /// <summary>
        /// Derives key and IV from the hashed key bytes, encrypts through a CryptoStream into
        /// memory, and returns the ciphertext bytes.
        /// </summary>
        static byte[] AES_Encrypt(byte[] bytesToBeEncrypted, byte[] keyBytes)
        {
            byte[] encryptedBytes = null;
            var saltBytes = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

            using (var ms = new MemoryStream())
            {
                using (var aes = new AesManaged())
                {
                    aes.KeySize = 256;
                    aes.BlockSize = 128;

                    // Successive GetBytes calls continue one output stream, so the key takes the
                    // first 32 bytes and the IV the next 16; AES_Decrypt must request them in the
                    // same order.
                    var key = new Rfc2898DeriveBytes(keyBytes, saltBytes, 1000);
                    aes.Key = key.GetBytes(aes.KeySize / 8);
                    aes.IV = key.GetBytes(aes.BlockSize / 8);

                    aes.Mode = CipherMode.CBC;
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                        // Closing flushes the final padded block into the MemoryStream; reading
                        // before this would drop the last block, and ToArray still works after the
                        // stream is closed.
                        cs.Close();
                    }
                    encryptedBytes = ms.ToArray();
                }
            }
            return encryptedBytes;
        }

        /// <summary>
        /// Mirror of AES_Encrypt: derives the same key and IV and writes the ciphertext through a
        /// decryptor into memory.
        /// </summary>
        static byte[] AES_Decrypt(byte[] bytesToBeDecrypted, byte[] keyBytes)
        {
            byte[] decryptedBytes = null;
            var saltBytes = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

            using (var ms = new MemoryStream())
            {
                using (var aes = new AesManaged())
                {
                    aes.KeySize = 256;
                    aes.BlockSize = 128;

                    var key = new Rfc2898DeriveBytes(keyBytes, saltBytes, 1000);
                    aes.Key = key.GetBytes(aes.KeySize / 8);
                    aes.IV = key.GetBytes(aes.BlockSize / 8);

                    aes.Mode = CipherMode.CBC;

                    using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                        // Padding is checked as the final block is flushed here, so a wrong key or
                        // corrupted data typically throws at this point, which Decrypt turns into
                        // an empty string.
                        cs.Close();
                    }
                    decryptedBytes = ms.ToArray();
                }
            }
            return decryptedBytes;
        }
    }
}
