namespace EvdaFen.Konnect.Testing.Locks
{
    /// <summary>
    /// The secondary key slots of a simulated lock, numbered as the app's SecondaryKeySlots
    /// (FreeDoorKey 1, EngineerKey 2) so that the app's slot operations reach the same keys.
    /// </summary>
    public enum SecondaryAccessType
    {
        CarrierFreeDoorKey = 1,
        EngineerKey = 2
    }
}
