using System;

namespace EvdaFen.SelfServe.ReturnConditioning
{
    /// <summary>
    /// Thrown when a tracking number already in the returns instance is added again.
    /// </summary>
    public class ItemAlreadyScannedException : Exception
    {
        public ItemAlreadyScannedException(string trackingNumber)
            : base($"Item {trackingNumber} has already been scanned")
        {
        }
    }
}
