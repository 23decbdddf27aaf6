using System.Linq;
using EvdaFen.Common.Encryption;
using Xunit;

namespace EvdaFen.Tests.Basics
{
    /// <summary>
    /// AES-256 through CryptographyProviderFactory, the way the app's cache helper calls it.
    /// </summary>
    public class EncryptionTests
    {
        private class KeyConfiguration : IEncryptionProviderConfiguration
        {
            public string EncryptionKey { get; set; }
        }

        [Fact]
        public void RoundTrip_GivesThePlainTextBack()
        {
            var provider = CryptographyProviderFactory.Create(EncryptionAlgorithm.AES256, new KeyConfiguration { EncryptionKey = "first key" });
            var salt = provider.CreateSalt();
            // Long enough to take many cipher blocks, as cached JSON does.
            var plainText = string.Concat(Enumerable.Repeat("{\"lockId\":1001,\"name\":\"Bank A\"},", 200));

            var cipherText = provider.Encrypt(salt, plainText);

            Assert.Equal(32, salt.Length);
            Assert.NotEqual(System.Text.Encoding.UTF8.GetBytes(plainText), cipherText);
            Assert.Equal(plainText, provider.Decrypt(salt, cipherText));

            // The legacy overloads, kept to read values that they encrypted, give the whole text back
            // too, also when it ends inside a cipher block.
#pragma warning disable CS0618
            var legacy = RijndaelSimple.Encrypt(plainText + ".", "first key", "salt value", "SHA1", 2, "0123456789abcdef", 256);
            Assert.Equal(plainText + ".", RijndaelSimple.Decrypt(legacy, "first key", "salt value", "SHA1", 2, "0123456789abcdef", 256));
#pragma warning restore CS0618
        }

        [Fact]
        public void UnknownAlgorithm_IsRefused()
        {
            Assert.Throws<System.ArgumentOutOfRangeException>(() => CryptographyProviderFactory.Create(EncryptionAlgorithm.None, new KeyConfiguration()));
        }
    }
}
