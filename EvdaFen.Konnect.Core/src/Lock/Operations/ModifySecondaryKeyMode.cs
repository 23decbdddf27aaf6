namespace EvdaFen.Konnect.Core.Lock.Operations
{
    public enum ModifySecondaryKeyMode
    {
        /// <summary>
        /// Remove is zero, so an unset mode would remove the key.
        /// </summary>
        Remove = 0,
        DeActivate = 1,
        Activate = 2,
        /// <summary>
        /// Sent with a grace period on sign-in; the lock applies it once the key has been read.
        /// </summary>
        Read = 3,
    }
}
