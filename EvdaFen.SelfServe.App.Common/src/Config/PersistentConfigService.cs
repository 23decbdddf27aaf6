using System;
using System.IO;
using Newtonsoft.Json;

namespace EvdaFen.SelfServe.App.Common.Config
{
    /// <summary>
    /// Reads the persisted config from PersistentConfig.json in the folder the platform gives, once,
    /// on first use. Without that file Config is null and the app keeps its stored mode and
    /// environment.
    /// </summary>
    public class PersistentConfigService : IPersistentConfigService
    {
        public const string FileName = "PersistentConfig.json";

        private readonly IPersistentConfigFolderLocationProvider _folderLocationProvider;
        private readonly Lazy<PersistentConfig> _config;

        public PersistentConfigService(IPersistentConfigFolderLocationProvider folderLocationProvider)
        {
            _folderLocationProvider = folderLocationProvider;
            _config = new Lazy<PersistentConfig>(Read);
        }

        public PersistentConfig Config => _config.Value;

        /// <summary>
        /// Mode and Environment may be written by name, e.g. "Demo" and "SsApiMock". A file that is
        /// not valid JSON for PersistentConfig throws.
        /// </summary>
        private PersistentConfig Read()
        {
            var path = Path.Combine(_folderLocationProvider.GetFolderLocation(), FileName);

            if (!File.Exists(path))
                return null;

            return JsonConvert.DeserializeObject<PersistentConfig>(File.ReadAllText(path));
        }
    }
}
