/*
 * Holds the string keys for delivery label metadata; a key's text, not its field name, is the key,
 * so MaterialNumber holds "MaterialNo".
 */
namespace EvdaFen.Enums
{
    public static class LordevioDeliveryLabelMetadataKeys
    {
        public static string MaterialNumber = "MaterialNo";
        public static string LineNumber = "LineNo";
        public static string RBarcode = "RBarcode";
        public static string ServiceOrderNumber = "SONo";
        public static string IncidentNumber = "IncidentNo";
        public static string DiagnosisText = "DiagnosisText";
        public static string DeliveryCustomerContactNumber = "DeliveryCustomerContactNo";
        public static string ServiceOrderAssignee = "SOAssignee";

        /// <summary>
        /// Obsolete with the error flag set, so any reference fails to compile. Static field
        /// initializers run in declaration order, so this one runs after ServiceOrderAssignee's and
        /// gets "SOAssignee"; moved above that field, it would get null.
        /// </summary>
        [System.Obsolete("Please use the non-abbreviated \"ServiceOrderAssignee\" constant instead.", true)]
        public static string SOAssignee = ServiceOrderAssignee;

        public static string DeliveryContactName = "DeliveryContactName";
        public static string DeliveryClientName = "DeliveryClientName";
        public static string DeliveryStreet = "DeliveryStreet";
        public static string DeliveryCity = "DeliveryCity";
        public static string DeliveryPostalCode = "DeliveryPostalCode";
    }
}
