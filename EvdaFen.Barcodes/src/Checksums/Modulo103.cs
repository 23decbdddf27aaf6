/*
 * Computes a two-digit checksum for an even-length digit string. It starts at 105, adds each
 * two-digit pair times its 1-based pair number, then reduces the total modulo 103 and then modulo
 * 100.
 */
using System;
using System.Linq;

namespace EvdaFen.Barcodes.Checksums
{
    public static class Modulo103
    {
        private const int StartCValue = 105;

        public static bool CanCalculate(string data)
        {
            return (data.Length % 2 == 0) && data.All(char.IsDigit);
        }

        public static string Calculate(String data)
        {
            if (!CanCalculate(data))
            {
                throw new ArgumentException("Unable to calculate the modulo 103 checksum for the data provided.", "data");
            }

            int checksum = StartCValue;
            int weight = 1;
            for (int i = 0; i < data.Length - 1; i += 2)
            {
                int number = int.Parse(data.Substring(i, 2)); // convert each pair of digits to a number
                checksum += number * weight++;
            }
            // Example: "1234" gives 105 + 12*1 + 34*2 = 185, then 185 % 103 = 82, returned as
            // "82".
            checksum %= 103;
            return (checksum % 100).ToString("D2");
        }
    }
}
