namespace EvdaFen.Common.Encryption
{
    /// <summary>
    /// An interface defining a configuration for an ICryptographyProvider
    /// </summary>
    public interface IEncryptionProviderConfiguration
    {
        /// <summary>
        /// The pass phrase for key derivation. Changing it makes earlier ciphertext undecryptable.
        /// </summary>
        string EncryptionKey { get; set; }
    }
}
