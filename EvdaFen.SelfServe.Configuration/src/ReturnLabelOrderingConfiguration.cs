/*
 * Holds settings for ordering return labels: a default order quantity, and flags for black strip
 * ordering and each delivery destination.
 */
namespace EvdaFen.SelfServe.Configuration
{
    public class ReturnLabelOrderingConfiguration
    {
        /// <summary>
        /// Sets the defaults to a quantity of 75, with label ordering and locker delivery on. All
        /// other flags start false, including Enabled, so this feature stays off until it is turned
        /// on.
        /// </summary>
        public ReturnLabelOrderingConfiguration()
        {
            this.DefaultReturnLabelOrderQuantity = 75;
            this.ReturnLabelOrderingEnabled = true;
            this.DeliverToLockerEnabled = true;
        }

        #region Properties

        public bool Enabled { get; set; }

        public int DefaultReturnLabelOrderQuantity { get; set; }
        public bool ReturnLabelOrderingEnabled { get; set; }

        public bool BlackStripOrderingEnabled { get; set; }

        public bool DeliverToLockerEnabled { get; set; }
        public bool DeliverToHomeAddressEnabled { get; set; }
        public bool DeliverToAlternativeAddressEnabled { get; set; }
        public bool DeliverToAlternativeSiteEnabled { get; set; }

        #endregion
    }
}
