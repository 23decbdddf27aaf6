namespace EvdaFen.Konnect.Testing.Locks
{
    /// <summary>
    /// A key a simulated lock holds in one of its secondary slots. Only an active key signs in.
    /// </summary>
    public class SecondaryKey
    {
        public SecondaryKey(string key, bool active)
        {
            Key = key;
            Active = active;
        }

        /// <summary>
        /// The key as hex text, like the master key.
        /// </summary>
        public string Key { get; }

        public bool Active { get; set; }
    }
}
