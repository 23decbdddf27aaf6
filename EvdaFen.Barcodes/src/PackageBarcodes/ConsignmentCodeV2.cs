using System;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// Consignment code of 14 digits, as carried by V2 and SoldaTia package barcodes: a four-digit
    /// prefix and a ten-digit sequence number.
    /// </summary>
    public class ConsignmentCodeV2 : IConsignmentCode
    {
        public int Prefix { get; private set; }

        public long SequenceNumber { get; private set; }

        public ConsignmentCodeV2(string consignmentCodeString)
        {
            if (consignmentCodeString == null) throw new ArgumentNullException("consignmentCodeString");
            if (!RegularExpressions.ConsignmentCodeV2Regex.IsMatch(consignmentCodeString)) throw new ArgumentException("A V2 consignment code must be 14 digits.", "consignmentCodeString");

            Prefix = int.Parse(consignmentCodeString.Substring(0, 4));
            SequenceNumber = long.Parse(consignmentCodeString.Substring(4, 10));
        }

        public override string ToString()
        {
            return this.ToV2String();
        }
    }
}
