/*
 * Keeps values in a MonkeyCache barrel in encrypted form. Store turns a value into text (strings
 * as they are, anything else as JSON), encrypts it with AES-256 under a fresh salt and saves salt
 * and cipher text together. Get reads that pair back, decrypts with the stored salt and returns
 * the text or deserializes it as T. Clear, IsExpired and Exists pass straight to the barrel.
 */
using EvdaFen.Common.Encryption;
using EvdaFen.SelfServe.App.Common.Logging;
using MonkeyCache;
using Newtonsoft.Json;
using System;

namespace EvdaFen.SelfServe.App.Common.Caching
{
    public class CacheHelper : ICacheHelper
    {
        private readonly IBarrel _barrel;
        private readonly ILogger _logger;
        private readonly IEncryptionProviderConfiguration _cryptoConfiguration;

        public CacheHelper(IBarrel barrel, ILogger logger, IEncryptionProviderConfiguration cryptoConfiguration)
        {
            _barrel = barrel;
            _logger = logger;
            _cryptoConfiguration = cryptoConfiguration;
        }

        public void Clear(string cacheKey)
        {
            _barrel.Empty(cacheKey);
        }

        public bool IsExpired(string cacheKey)
        {
            return _barrel.IsExpired(cacheKey);
        }

        public bool Exists(string cacheKey)
        {
            return _barrel.Exists(cacheKey);
        }

        public void Store<T>(T data, string cacheKey, TimeSpan expireIn)
        {
            string dataString;
            // Decided by the static type T, not the runtime type: a string passed as object goes
            // through JSON and is stored with its quotes, as "abc" in quotes.
            if (IsString(data))
            {
                dataString = data as string;
            }
            else
            {
                // If not a string data in JSON object string
                dataString = JsonConvert.SerializeObject(data);
            }

            // Overwrite the cache if it already exists
            if (_barrel.Exists(cacheKey))
                _barrel.Empty(cacheKey);

            var cryptoProvider = CryptographyProviderFactory.Create(EncryptionAlgorithm.AES256, _cryptoConfiguration);
            // The salt is stored next to the cipher text because Get needs the same salt to
            // decrypt.
            var salt = cryptoProvider.CreateSalt();

            var encryptedData = new EncryptedCacheData
            {
                Salt = salt,
                CipherText = cryptoProvider.Encrypt(salt, dataString)
            };
            _barrel.Add(cacheKey, encryptedData, expireIn);
            _logger.LogVerbose($"Cached {data.GetType().Name} added to history cache at: {DateTime.UtcNow}");
        }

        /// <summary>
        /// True only when T itself is string; the nullable unwrap turns int? into int, whose type
        /// code is Int32, so that case still returns false.
        /// </summary>
        internal static bool IsString<T>(T item)
        {
            Type type = typeof(T);

            // Get the underlying type if the type is nullable
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = Nullable.GetUnderlyingType(type);
            }

            TypeCode typeCode = Type.GetTypeCode(type);
            return typeCode == TypeCode.String;
        }


        public T Get<T>(string cacheKey)
        {
            EncryptedCacheData encryptedData;
            ICryptographyProvider cryptoProvider;
            string decryptedData;

            try
            {
                encryptedData = _barrel.Get<EncryptedCacheData>(cacheKey);
                if (encryptedData == null)
                    return default(T);

                cryptoProvider = CryptographyProviderFactory.Create(EncryptionAlgorithm.AES256, _cryptoConfiguration);
                // When T is string the decrypted text is returned as is; default(T) below only
                // selects T, and the double cast is needed because T is not known to be string at
                // compile time.
                decryptedData = cryptoProvider.Decrypt(encryptedData.Salt, encryptedData.CipherText);

                
                // Return a string instead of deserializing.
                if (IsString(default(T)))
                    return (T) (object) decryptedData;

                // Any other T is read back as JSON, the reverse of the serialization in Store.
                T unpackedObject = JsonConvert.DeserializeObject<T>(decryptedData);
                return unpackedObject;
            }
            catch
            {
                // A missing entry, a decryption failure and a JSON error all come back as
                // default(T), so callers cannot tell an absent entry from an unreadable one.
                return default(T);
            }
        }
    }

    public class EncryptedCacheData
    {
        public byte[] Salt {get; set; }

        public byte[] CipherText { get; set; }
    }
}
