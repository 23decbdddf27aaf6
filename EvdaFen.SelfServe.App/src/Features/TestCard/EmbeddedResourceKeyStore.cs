/*
 * Builds an in-memory list of lock keys from an embedded CSV resource when the store is
 * constructed, and answers lookups by lock id against that list. A second loader reads an embedded
 * JSON resource into JsonKeyStore. Each AppLock there maps to one Keys entry, while each MLock is
 * first expanded into per-door entries through BuildDoors. LockBase strips colons from addresses
 * and derives a numeric id from the address when none is set, and MLock uses the same address to
 * number its doors.
 */
using EvdaFen.SelfServe.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public class EmbeddedResourceKeyStore : ILockKeyStore
    {
        /// <summary>
        /// Filled only by the loaders, and lookups scan it in insertion order, so when a LockId
        /// repeats the earlier row wins.
        /// </summary>
        private List<Keys> lockKeys = new List<Keys>();

        /// <summary>
        /// Loading runs inside the constructor, so a missing resource makes the StreamReader throw
        /// when the store is created.
        /// </summary>
        public EmbeddedResourceKeyStore()
        {
            LoadFile("keys.csv");
        }

        private void LoadFile(string filename)
        {
            // The rows come from the embedded resource of that name.
            using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(filename)))
            {
                string line;
                var lineNumber = 0;
                while ((line = reader.ReadLine()) != null)
                {
                    var fields = GetFields(lineNumber, line);
                    if (fields != null)
                    {
                        lockKeys.Add(new Keys(fields));
                    }
                    lineNumber++;
                }
            }
        }

        private void LoadFromJson()
        {
            string lockKeysFile = null;
            using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("keys.json")))
            {
                lockKeysFile = reader.ReadToEnd();
            }

            var jsonKeyStore = JsonConvert.DeserializeObject<JsonKeyStore>(lockKeysFile);

            // Each AppLock becomes one entry whose LockId comes from Id, which falls back to the
            // parsed address when the JSON gives no id.
            lockKeys.AddRange(jsonKeyStore.AppLock.Select(x => new Keys
            {
                LockId = x.Id,
                Alias = x.Alias,
                ControllerKey = x.MasterDoorKey,
                MasterDoorKey = x.MasterDoorKey,
                EncryptionKey = x.EncryptionKey,
                BootloaderKey = x.BootLoaderKey
            }));

            foreach (var mLock in jsonKeyStore.MLock)
            {
                // BuildDoors must run before the mapping below, because it fills in absent doors
                // and sets each door's LockId from the lock address.
                mLock.BuildDoors();

                lockKeys.AddRange(mLock.MasterDoorKeys.Select(x => new Keys
                {
                    LockId = x.LockId,
                    Alias = (mLock.Alias != null) ? $"{mLock.Alias} {x.Id}" : null,
                    ControllerKey = mLock.ControllerKey,
                    MasterDoorKey = x.Key,
                    EncryptionKey = mLock.EncryptionKey,
                    BootloaderKey = mLock.BootLoaderKey
                }));
            }
        }

        private string[] GetFields(int lineNumber, string line)
        {
            if (lineNumber == 0)
            {
                // Don't care about the header line
                return null;
            }
            if (string.IsNullOrWhiteSpace(line))
            {
                // Blank line
                return null;
            }
            if (line.StartsWith("#", StringComparison.Ordinal))
            {
                // Comment
                return null;
            }

            // The split ignores quoting. A trailing comma gives an empty last field, so the
            // row without an alias has four fields.
            var fields = line.Split(',');
            // For example "12,a,b" splits into three fields and is dropped.
            if (fields.Length < 4)
            {
                // Not enough values, ignore line
                return null;
            }
            return fields;
        }

        public IEnumerable<Keys> GetAllKeys()
        {
            return lockKeys;
        }

        public Keys GetKeys(int lockId, string deviceUuid, string firmwareVersion)
        {
            // Only the lock id is compared, so deviceUuid and firmwareVersion play no part, and
            // null comes back when nothing matches.
            return lockKeys.FirstOrDefault(x => x.LockId == lockId);
        }

        public Keys GetKeys(int lockId)
        {
            return GetKeys(lockId, null, null);
        }

        /// <summary>
        /// Results follow the order of lockIds, ids with no match are left out, and a repeated id
        /// yields the same entry again.
        /// </summary>
        public IEnumerable<Keys> GetKeys(IEnumerable<int> lockIds, string deviceUuid, string firmwareVersion)
        {
            var res = new List<Keys>();
            foreach (var lockId in lockIds)
            {
                var keys = GetKeys(lockId, deviceUuid, firmwareVersion);
                if (keys != null)
                {
                    res.Add(keys);
                }
            }
            return res;
        }
    }

    public class JsonKeyStore
    {
        public IEnumerable<AppLock> AppLock { get; set; }
        public IEnumerable<MLock> MLock { get; set; }
    }

    public class AppLock : LockBase
    {
    }

    public class MLock : LockBase
    {
        public string ControllerKey { get; set; }
        public IEnumerable<MLockDoor> MasterDoorKeys { get; set; }

        public void BuildDoors(int doorCount = 32)
        {
            var masterDoorKeys = new List<MLockDoor>();
            if (MasterDoorKeys != null)
            {
                masterDoorKeys.AddRange(MasterDoorKeys);
            }

            // Make up the lock doors and their keys
            var firstDoorAddress = int.Parse(this.Address.Substring(6, 6) + "00", System.Globalization.NumberStyles.HexNumber);

            for (var doorIndex = 0; doorIndex < doorCount; doorIndex++)
            {
                var doorId = doorIndex + 1;
                var doorAddress = firstDoorAddress + doorIndex;
                // Doors are matched by Id starting at 1, so a supplied door with an Id outside 1
                // to doorCount stays in the list with its LockId as read.
                var masterDoorKey = masterDoorKeys.FirstOrDefault(x => x.Id == doorId);
                if (masterDoorKey == null)
                {
                    // Keys not present, take them from the lock's controller key.
                    // The master key is the first 30 characters of the controller key followed by the door number.
                    var masterDoorKeyString = ControllerKey.Substring(0, 30) + (doorIndex + 1).ToString("D2");

                    masterDoorKey = new MLockDoor
                    {
                        Id = doorId,
                        Key = masterDoorKeyString
                    };
                    masterDoorKeys.Add(masterDoorKey);
                }

                // Set on supplied and generated doors alike, replacing any LockId that came from
                // JSON.
                masterDoorKey.LockId = doorAddress;
            }

            this.MasterDoorKeys = masterDoorKeys;
        }
    }

    public class MLockDoor
    {
        public int Id { get; set; }
        public int LockId { get; set; }
        public string Key { get; set; }
    }

    public abstract class LockBase
    {
        private int id;
        private string address;

        public int Id
        {
            get
            {
                // Zero counts as unset, so an id of 0 can't be kept and the address is parsed
                // instead.
                if (id == 0)
                {
                    return ParseAddress();
                }
                return id;
            }
            set { id = value; }
        }

        public string Alias { get; set; }
        public string MasterDoorKey { get; set; }
        public string EncryptionKey { get; set; }
        public string BootLoaderKey { get; set; }
        public string Address
        {
            get { return address; }
            // Colons are stripped on assignment, so ParseAddress and BuildDoors see only hex
            // digits, and the length checks are 12 or 6.
            set { address = value.Replace(":", ""); }
        }

        private int ParseAddress()
        {
            string hex;
            // either 00:80:04:00:00:0B
            // or 04:00:0B
            if (Address.Length == 12)
            {
                hex = Address.Substring(6);
            }
            else if (Address.Length == 6)
            {
                hex = Address;
            }
            else
            {
                return -1;
            }
            return int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
        }
    }
}
