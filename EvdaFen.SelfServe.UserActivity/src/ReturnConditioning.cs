/*
 * Return conditioning record with item details; ToString gives these four fields, then the
 * delivery item fields, then the shared activity fields, all tab-separated.
 */
namespace EvdaFen.SelfServe.UserActivity {
    public class ReturnConditioning : DeliveryItemBasedActivity {
        public int ItemId { get; set; }
        public string CustomerReference { get; set; }
        public string SerialNumber { get; set; }
        public string ReturnStateDescription { get; set; }

        /// <summary>
        /// A null string property prints as empty instead of throwing.
        /// </summary>
        public override string ToString() {
            return string.Format(
                "ItemId : {0},\tCustomerReference : {1},\tSerialNumber : {2},\tReturnStateDescription : {3},\t{4}"
                , this.ItemId, this.CustomerReference, this.SerialNumber, this.ReturnStateDescription, base.ToString());
        }
    }
}
