namespace EvdaFen.SelfServe.ReturnConditioning
{
    /// <summary>
    /// Where a returns instance is: items are still being scanned, or the return to a locker has
    /// started.
    /// </summary>
    public enum ReturnsInstanceState
    {
        NOT_STARTED = 0,
        STARTED = 1
    }
}
