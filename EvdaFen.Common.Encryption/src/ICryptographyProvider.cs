namespace EvdaFen.Common.Encryption
{
    /// <summary>
    /// An interface describing a cryptography provider
    /// </summary>
    public interface ICryptographyProvider
    {
        /// <summary>
        /// Creates a random salt
        /// </summary>
        /// <returns>A cryptographically random salt</returns>
        byte[] CreateSalt();

        /// <summary>
        /// Encrypts the plain text provided
        /// </summary>
        /// <param name="salt">The salt to use</param>
        /// <param name="plainText">The plain text to encrypt</param>
        byte[] Encrypt(byte[] salt, string plainText);

        /// <summary>
        /// Decrypts the string
        /// </summary>
        /// <param name="salt">The salt to use</param>
        /// <param name="cipherText">The cipher text to decrypt</param>
        string Decrypt(byte[] salt, byte[] cipherText);
    }
}
