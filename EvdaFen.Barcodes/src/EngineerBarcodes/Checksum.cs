using System;
using System.Linq;

namespace EvdaFen.Barcodes.EngineerBarcodes
{
    /// <summary>
    /// Two-digit weighted checksum used by the 05 engineer barcodes.
    /// </summary>
    internal static class Checksum
    {
        private const int WeightCountNeeded = 4;

        // Each character is multiplied by the weight for its position
        // e.g. data[i] * WeightValues[i % 4]
        private static readonly int[] WeightValues = { 11, 1, 3, 5 };

        public static bool CanCalculate(string data)
        {
            return data.All(char.IsDigit);
        }

        public static string Calculate(string data)
        {
            if (!CanCalculate(data))
            {
                throw new ArgumentException("Unable to calculate the checksum for the data provided.", "data");
            }

            var total = 0;
            for (int i = 0; i < data.Length; i++)
            {
                // This takes the character code, not the digit value, so '0' counts as 48. For
                // example, "1" gives 49*11 % 100 = 39.
                int number = data[i];
                int weight = WeightValues[i % WeightCountNeeded];
                // Reducing modulo 100 at each step keeps only the last two digits and gives the
                // same result as reducing once at the end.
                total = (total + (number * weight)) % 100; // only the last 2 digits of the total are used
            }

            return (total % 100).ToString("D2"); // if this is a single digit, insert a preceding 0
        }
    }
}
