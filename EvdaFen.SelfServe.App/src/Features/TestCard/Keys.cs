namespace EvdaFen.SelfServe.App.Features.TestCard
{
    /// <summary>
    /// The keys held for one lock: the controller key it signs in with, its master door key, the
    /// encryption key that keys sent to it are encrypted under, and its bootloader key.
    /// </summary>
    public class Keys
    {
        public int LockId { get; set; }
        public string Alias { get; set; }
        public string ControllerKey { get; set; }
        public string MasterDoorKey { get; set; }
        public string EncryptionKey { get; set; }
        public string BootloaderKey { get; set; }

        public Keys()
        {
        }

        /// <summary>
        /// From a keys.csv row: id, master door key, encryption key, bootloader key and an
        /// optional alias. A single lock signs in with its master door key, so that is also its
        /// controller key. Empty fields become null.
        /// </summary>
        public Keys(string[] fields)
        {
            LockId = int.Parse(fields[0].Trim());
            MasterDoorKey = Field(fields, 1);
            ControllerKey = MasterDoorKey;
            EncryptionKey = Field(fields, 2);
            BootloaderKey = Field(fields, 3);
            Alias = Field(fields, 4);
        }

        private static string Field(string[] fields, int index)
        {
            return index < fields.Length && !string.IsNullOrWhiteSpace(fields[index])
                ? fields[index].Trim()
                : null;
        }
    }
}
