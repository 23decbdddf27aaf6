using System;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// Consignment code of 12 digits, as carried by V1 package barcodes: a two-digit prefix and a
    /// ten-digit sequence number.
    /// </summary>
    public class ConsignmentCodeV1 : IConsignmentCode
    {
        public int Prefix { get; private set; }

        public long SequenceNumber { get; private set; }

        public ConsignmentCodeV1(string consignmentCodeString)
        {
            if (consignmentCodeString == null) throw new ArgumentNullException("consignmentCodeString");
            if (!RegularExpressions.ConsignmentCodeV1Regex.IsMatch(consignmentCodeString)) throw new ArgumentException("A V1 consignment code must be 12 digits.", "consignmentCodeString");

            Prefix = int.Parse(consignmentCodeString.Substring(0, 2));
            SequenceNumber = long.Parse(consignmentCodeString.Substring(2, 10));
        }

        public override string ToString()
        {
            return string.Format("{0:d2}{1:d10}", Prefix, SequenceNumber);
        }
    }
}
