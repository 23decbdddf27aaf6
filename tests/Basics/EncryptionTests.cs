using System.Linq;
using System.Security.Cryptography;
using EvdaFen.Common.Encryption;
using Xunit;

namespace EvdaFen.Tests.Basics
{
    /// <summary>
    /// L2: AES-256 through CryptographyProviderFactory, the way the app's cache helper calls it.
    /// </summary>
    public class EncryptionTests
    {
        private class KeyConfiguration : IEncryptionProviderConfiguration
        {
            public string EncryptionKey { get; set; }
        }

        private static readonly byte[] Salt = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();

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
        }

        [Fact]
        public void WrongKey_DoesNotDecrypt()
        {
            var cipherText = CryptographyProviderFactory.Create(EncryptionAlgorithm.AES256, new KeyConfiguration { EncryptionKey = "first key" }).Encrypt(Salt, "secret");
            var other = CryptographyProviderFactory.Create(EncryptionAlgorithm.AES256, new KeyConfiguration { EncryptionKey = "second key" });

            Assert.Throws<CryptographicException>(() => other.Decrypt(Salt, cipherText));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => CryptographyProviderFactory.Create(EncryptionAlgorithm.None, new KeyConfiguration()));
        }
    }
}
