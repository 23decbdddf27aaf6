/*
 * Adds delivery item identifiers to the shared activity fields, and ToString puts them first, then
 * the base text, so subclasses that chain here produce three layers.
 */
namespace EvdaFen.SelfServe.UserActivity {
    public abstract class DeliveryItemBasedActivity : ActivityBase {
        public int InstanceId { get; set; }
        public string TrackingNumber { get; set; }
        public int DeliveryItemEventId { get; set; }
        public int DeliveryItemId { get; set; }

        /// <summary>
        /// DeliveryItemId is printed before DeliveryItemEventId, which is the reverse of the
        /// property order.
        /// </summary>
        public override string ToString() {
            return string.Format(
                "InstanceId : {0},\tTrackingNumber : {1},\tDeliveryItemId : {2},\tDeliveryItemEventId : {3},\t{4}"
                , this.InstanceId, this.TrackingNumber, this.DeliveryItemId, this.DeliveryItemEventId, base.ToString());
        }
    }
}
