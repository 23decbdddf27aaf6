namespace EvdaFen.Barcodes.PackageBarcodes
{
    public static class ConsignmentCodeExtensions
    {
        /// <summary>
        /// Formats any consignment code in the 14-digit V2 form: the prefix padded to four digits,
        /// then the sequence number padded to ten.
        /// </summary>
        public static string ToV2String(this IConsignmentCode consignmentCode)
        {
            return string.Format("{0:d4}{1:d10}", consignmentCode.Prefix, consignmentCode.SequenceNumber);
        }
    }
}
