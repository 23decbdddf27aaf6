/*
 * None is the zero default, and CryptographyProviderFactory.Create rejects it.
 */
namespace EvdaFen.Common.Encryption
{
    public enum EncryptionAlgorithm
    {
        None = 0,
        AES256 = 101
    }
}
