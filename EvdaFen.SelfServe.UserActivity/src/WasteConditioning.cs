/*
 * Waste conditioning record with item details and a quantity; its text gives these fields, then
 * the delivery item fields, then the shared activity fields.
 */
namespace EvdaFen.SelfServe.UserActivity {
    public class WasteConditioning : DeliveryItemBasedActivity {
        public int ItemId { get; set; }
        public string CustomerReference { get; set; }
        public string SerialNumber { get; set; }
        public string WasteDescription { get; set; }
        public int Quantity { get; set; }

        /// <summary>
        /// Quantity is labelled Qty in the output, so anything reading this text must expect that
        /// shorter label.
        /// </summary>
        public override string ToString() {
            return string.Format(
                "ItemId : {0},\tCustomerReference : {1},\tSerialNumber : {2},\tWasteDescription : {3},\tQty : {4},\t{5}"
                , this.ItemId, this.CustomerReference, this.SerialNumber, this.WasteDescription, this.Quantity
                , base.ToString());
        }
    }
}
