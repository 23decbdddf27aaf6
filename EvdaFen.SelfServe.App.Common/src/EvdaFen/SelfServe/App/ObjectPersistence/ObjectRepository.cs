/*
 * Persists objects of type T as JSON files keyed by id, wrapping each in the app version and a UTC
 * date stamp and storing a hash of that wrapper's JSON beside it. Save serialises the wrapper,
 * hashes it through the injected hasher and writes wrapper plus hash through the file editor. Load
 * reads the text back, deserialises it strictly, re-serialises the wrapper and compares hashes,
 * returning the wrapper only on a match. Empty content, a hash mismatch or any exception while
 * loading all give null, and an exception is also logged.
 */
using System;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.PlatformInterfaces;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Utils;
using Newtonsoft.Json;
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.SelfServe.App.ObjectPersistence
{
    public class ObjectRepository<T> : IObjectRepository<T> where T : class
    {
        private readonly IHashStrings _stringHasher;
        private readonly IFileEditor _fileEditor;
        private readonly ILogger _logger;
        private readonly IDateTimeService _dateTimeService;
        /// <summary>
        /// Read once at construction, so every Save from this instance stamps the same version.
        /// </summary>
        private readonly string _appVersion;

        /// <summary>
        /// Private on-disk shape: the versioned wrapper plus the hash of its JSON; its ToString
        /// output is exactly the file content.
        /// </summary>
        private class ObjectWithItsHash<T1>
        {
            public VersionedAndDateStampedObject<T1> UnderlyingObject { get; set; }
            public string HashOfSerialisedUnderlyingObject { get; set; }

            public override string ToString()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        public ObjectRepository(IHashStrings stringHasher, IFileEditor fileEditor, IAppVersionProvider appVersionProvider, ILogger logger, IDateTimeService dateTimeService)
        {
            _stringHasher = stringHasher;
            _fileEditor = fileEditor;
            _appVersion = appVersionProvider.Version;
            _logger = logger;
            _dateTimeService = dateTimeService;
        }

        public void Save(T obj, string id)
        {
            // The date stamp comes from the injected service rather than the system clock, so
            // callers control the time recorded.
            var underlyingObject = new VersionedAndDateStampedObject<T>
            {
                Version = _appVersion,
                UnderlyingObject = obj,
                DateStamp = _dateTimeService.UtcNow
            };

            var settings = new JsonSerializerSettings {DateFormatHandling = DateFormatHandling.IsoDateFormat};
            var serializedUnderlyingObject = JsonConvert.SerializeObject(underlyingObject, settings);
            // The hash covers the whole wrapper, so a changed version or date stamp also fails the
            // check in Load, not only a changed object.
            var hashOfSerialisedUnderlyingObject = _stringHasher.Hash(serializedUnderlyingObject);

            // we use two classes here (ObjectWithItsHash and VersionedObject) to avoid repeating the version to keep the files small
            var objectWithItsHash = new ObjectWithItsHash<T>
            {
                UnderlyingObject = underlyingObject,
                HashOfSerialisedUnderlyingObject = hashOfSerialisedUnderlyingObject
            };

            // Overwrites any existing file for this id.
            _fileEditor.WriteAllContentToNewFile(id, objectWithItsHash.ToString());
        }

        public void Delete(string id)
        {
            _fileEditor.DeleteContent(id);
            _logger.LogDebug("Deleted file : \n" + id);
        }

        public VersionedAndDateStampedObject<T> Load(string id)
        {
            try
            {
                var cachedValue = _fileEditor.ReadAllContent(id);

                // An empty read, which FileEditor returns for a missing file, means nothing is
                // stored for this id.
                if (cachedValue == string.Empty)
                    return null;

                // Error handling makes JSON with properties the wrapper lacks throw here; the
                // catch below turns that into null.
                var objectWithHash = JsonConvert.DeserializeObject<ObjectWithItsHash<T>>(cachedValue, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error });
                var hashMatches = HashIsCorrect(objectWithHash);

                return hashMatches ? objectWithHash.UnderlyingObject : null;
            }
            catch (Exception ex)
            {
                // The null-coalesce keeps the message readable when no id was given.
                _logger.LogError($"Error loading {typeof(T).Name} with id of {id ?? "NULL"} - \n{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Passes only if re-serialising the loaded wrapper reproduces the same hash Save computed
        /// over its own serialisation.
        /// </summary>
        private bool HashIsCorrect(ObjectWithItsHash<T> objectWithHash)
        {
            var serializedUnderlyingObject = JsonConvert.SerializeObject(objectWithHash.UnderlyingObject);
            var hash = _stringHasher.Hash(serializedUnderlyingObject);
            var hashMatches = objectWithHash.HashOfSerialisedUnderlyingObject == hash;
            return hashMatches;
        }
    }
}
