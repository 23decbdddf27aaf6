using System.Collections.Generic;
using System.Linq;
using EvdaFen.Konnect.Core.Storage;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    /// <summary>
    /// The secondary keys kept in the app's storage as a JSON array under secondaryKeys.json.
    /// Nothing stored gives no keys.
    /// </summary>
    public class SecondaryKeyStore
    {
        private const string STORAGE_KEY = "secondaryKeys.json";

        private readonly IStorage storage;

        public SecondaryKeyStore(IStorage storage)
        {
            this.storage = storage;
        }

        public IEnumerable<SecondaryKey> Get(SecondaryKeyType type)
        {
            var keys = this.storage.LoadObject<SecondaryKey[]>(STORAGE_KEY) ?? new SecondaryKey[0];
            return keys.Where(x => x.Type == type);
        }
    }
}
