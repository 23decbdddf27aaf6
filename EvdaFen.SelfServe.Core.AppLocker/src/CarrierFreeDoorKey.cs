namespace EvdaFen.SelfServe.Core.AppLocker
{
    /// <summary>
    /// Pairs a carrier with the key for a site's restricted free door; the key is only meant for
    /// use when IsActive is true.
    /// </summary>
    public class CarrierFreeDoorKey
    {
        /// <summary>
        /// The key that will be used to grant entry into a site's free door where access is restricted
        /// </summary>
        public string FreeDoorKey { get; set; }

        /// <summary>
        /// If the site's carrier uses free door access, this value will be set to true.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// The Seldavan carrier ID
        /// </summary>
        public int CarrierId { get; set; }
    }
}
