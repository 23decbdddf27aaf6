/*
 * Aggregates all self-serve settings for one field company within an instance: a master Enabled
 * flag, identifying ids and name, and one nested settings object per feature. The constructor
 * creates every nested object, so callers can read them without null checks on a freshly built
 * instance. JobBasedMode is nullable, so null means no mode has been chosen.
 */
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.Configuration
{
    public class FieldCompanyConfiguration
    {
        /// <summary>
        /// Creates non-null defaults: each sub-configuration gets its own constructor defaults, and
        /// TrackingPrefixes starts as an empty array rather than null.
        /// </summary>
        public FieldCompanyConfiguration()
        {
            ReturnLabelOrdering = new ReturnLabelOrderingConfiguration();
            ReturnConditioning = new ReturnConditioningConfiguration();
            WasteReturnConditioning = new WasteReturnConditioningConfiguration();
            AppBoxProvisioning = new AppBoxProvisioningConfiguration();
            AppBoxOpening = new AppBoxOpeningConfiguration();
            Collection = new CollectionConfiguration();
            TrackingPrefixes = new string[] { };
            CollectionCode = "";
        }

        #region Properties

        public int InstanceId { get; set; }
        public int FieldCompanyId { get; set; }
        public string FieldCompanyName { get; set; }

        public bool Enabled { get; set; }

        public ReturnLabelOrderingConfiguration ReturnLabelOrdering { get; set; }
        public ReturnConditioningConfiguration ReturnConditioning { get; set; }
        public WasteReturnConditioningConfiguration WasteReturnConditioning { get; set; }
        public CollectionConfiguration Collection { get; set; }

        public AppBoxProvisioningConfiguration AppBoxProvisioning { get; set; }
        public AppBoxOpeningConfiguration AppBoxOpening { get; set; }

        public string[] TrackingPrefixes { get; set; }
        public JobBasedMode? JobBasedMode { get; set; }
        public string CollectionCode { get; set; }

        #endregion
    }
}
