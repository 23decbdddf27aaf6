using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EvdaFen.Common.Encryption;
using EvdaFen.SelfServe.App.Common.Caching;
using EvdaFen.SelfServe.App.Common.DTOs;
using MonkeyCache;
using Xunit;

namespace EvdaFen.Tests.Common
{
    /// <summary>
    /// AES as the app's cache uses it: cached data goes into the barrel as AES ciphertext and
    /// comes back whole with the same key.
    /// </summary>
    public class CacheHelperTests
    {
        private class KeyConfiguration : IEncryptionProviderConfiguration
        {
            public string EncryptionKey { get; set; }
        }

        [Fact]
        public void StoredData_IsEncryptedInTheBarrel_AndReadBackOnlyWithTheSameKey()
        {
            using var folder = new CommonTestFolder();
            // The barrel lives under the test folder, so each test gets its own barrel.
            var barrel = Barrel.Create(Path.Combine(folder.Path, "barrel"));
            var cache = new CacheHelper(barrel, folder.Logger, new KeyConfiguration { EncryptionKey = "first key" });
            var sizes = new List<DoorSize> { new DoorSize { HeightMM = 610, WidthMM = 721, DepthMM = 722, Description = "App Box Medium", Category = 200 } };

            cache.Store(sizes, "sizes", TimeSpan.FromMinutes(5));
            // A plain string goes through the same encrypted path as the list.
            cache.Store("plain words", "text", TimeSpan.FromMinutes(5));

            // The raw barrel entry is read to show that the stored data is ciphertext, not JSON.
            var stored = barrel.Get<EncryptedCacheData>("sizes");
            Assert.DoesNotContain("App Box Medium", Encoding.UTF8.GetString(stored.CipherText));
            Assert.Equal("App Box Medium", cache.Get<List<DoorSize>>("sizes")[0].Description);
            Assert.Equal(722, cache.Get<List<DoorSize>>("sizes")[0].DepthMM);
            Assert.Equal("plain words", cache.Get<string>("text"));
            Assert.False(cache.IsExpired("text"));

            var otherKey = new CacheHelper(barrel, folder.Logger, new KeyConfiguration { EncryptionKey = "second key" });
            // A helper with another key gets null, not an exception and not garbled data.
            Assert.Null(otherKey.Get<List<DoorSize>>("sizes"));

            // Clear removes the entry: Exists is false and Get gives null.
            cache.Clear("text");
            Assert.False(cache.Exists("text"));
            Assert.Null(cache.Get<string>("text"));
        }
    }
}
