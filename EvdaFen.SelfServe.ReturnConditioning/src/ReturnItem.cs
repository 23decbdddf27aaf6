namespace EvdaFen.SelfServe.ReturnConditioning
{
    /// <summary>
    /// One scanned return: its tracking number, with the serial number, customer reference and
    /// condition the user may fill in. Two items are equal when their tracking numbers match, as
    /// an instance holds each tracking number once.
    /// </summary>
    public class ReturnItem
    {
        public string TrackingNumber { get; set; }

        public string SerialNumber { get; set; }

        public string CustomerRef { get; set; }

        public ReturnItemState ReturnItemState { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ReturnItem other && TrackingNumber == other.TrackingNumber;
        }

        public override int GetHashCode()
        {
            return TrackingNumber?.GetHashCode() ?? 0;
        }
    }
}
