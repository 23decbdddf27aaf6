using System;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// Reads a consignment code of 12 digits (V1) or 14 digits (V2).
    /// </summary>
    public class ConsignmentCodeParser : IConsignmentCodeParser
    {
        public IConsignmentCode Parse(string consignmentCodeString)
        {
            // A null value throws ArgumentNullException; any other value that matches neither
            // pattern throws ArgumentException, which quotes the value.
            if (consignmentCodeString == null) throw new ArgumentNullException("consignmentCodeString");

            // V2 is tried before V1, so if both patterns could match one value, swapping these
            // checks would change the type returned.
            if (RegularExpressions.ConsignmentCodeV2Regex.IsMatch(consignmentCodeString))
            {
                return new ConsignmentCodeV2(consignmentCodeString);
            }

            if (RegularExpressions.ConsignmentCodeV1Regex.IsMatch(consignmentCodeString))
            {
                return new ConsignmentCodeV1(consignmentCodeString);
            }

            throw new ArgumentException(String.Format("Unable to parse a consignment code from the supplied value '{0}'.", consignmentCodeString));
        }
    }
}
