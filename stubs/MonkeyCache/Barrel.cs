// Stand-in for MonkeyCache (not served): a barrel that keeps each key as one JSON file holding the
// key, its expiry time and its data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MonkeyCache
{
    /// <summary>
    /// File-backed barrel; Create gives a barrel over a folder.
    /// </summary>
    public class Barrel : IBarrel
    {
        private readonly object _lock = new object();
        private readonly string _cacheDirectory;

        public static IBarrel Create(string cacheDirectory)
        {
            return new Barrel(cacheDirectory);
        }

        private Barrel(string cacheDirectory)
        {
            _cacheDirectory = cacheDirectory;
            Directory.CreateDirectory(_cacheDirectory);
        }

        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));

            var entry = new Entry
            {
                Key = key,
                ExpirationDate = DateTime.UtcNow.Add(expireIn),
                Contents = data == null ? null : JToken.FromObject(data)
            };

            lock (_lock)
            {
                File.WriteAllText(PathFor(key), JsonConvert.SerializeObject(entry));
            }
        }

        public T Get<T>(string key)
        {
            var entry = Read(key);
            if (entry?.Contents == null) return default(T);

            return entry.Contents.ToObject<T>();
        }

        public bool Exists(string key)
        {
            lock (_lock)
            {
                return key != null && File.Exists(PathFor(key));
            }
        }

        public bool IsExpired(string key)
        {
            var entry = Read(key);
            return entry == null || entry.ExpirationDate < DateTime.UtcNow;
        }

        public void Empty(params string[] key)
        {
            lock (_lock)
            {
                foreach (var k in key.Where(k => k != null))
                {
                    var path = PathFor(k);
                    if (File.Exists(path)) File.Delete(path);
                }
            }
        }

        public void EmptyAll()
        {
            lock (_lock)
            {
                foreach (var path in Directory.GetFiles(_cacheDirectory, "*.json"))
                    File.Delete(path);
            }
        }

        public IEnumerable<string> GetKeys(CacheState state = CacheState.Active)
        {
            var now = DateTime.UtcNow;
            var keys = new List<string>();

            lock (_lock)
            {
                foreach (var path in Directory.GetFiles(_cacheDirectory, "*.json"))
                {
                    var entry = JsonConvert.DeserializeObject<Entry>(File.ReadAllText(path));
                    var expired = entry.ExpirationDate < now;
                    if ((expired && state.HasFlag(CacheState.Expired)) || (!expired && state.HasFlag(CacheState.Active)))
                        keys.Add(entry.Key);
                }
            }

            return keys;
        }

        private Entry Read(string key)
        {
            if (key == null) return null;

            lock (_lock)
            {
                var path = PathFor(key);
                return File.Exists(path) ? JsonConvert.DeserializeObject<Entry>(File.ReadAllText(path)) : null;
            }
        }

        /// <summary>
        /// Keys may hold any character, so the file is named by the key's SHA-256 hash.
        /// </summary>
        private string PathFor(string key)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                var name = string.Concat(hash.Select(b => b.ToString("x2")));
                return Path.Combine(_cacheDirectory, name + ".json");
            }
        }

        private class Entry
        {
            public string Key { get; set; }
            public DateTime ExpirationDate { get; set; }
            public JToken Contents { get; set; }
        }
    }
}
