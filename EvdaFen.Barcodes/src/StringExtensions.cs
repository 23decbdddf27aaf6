namespace EvdaFen.Barcodes
{
    /// <summary>
    /// String helpers used when reading fixed-position barcode fields.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Returns the last <paramref name="length"/> characters, or the whole string when it is
        /// shorter.
        /// </summary>
        public static string Right(this string value, int length)
        {
            if (value == null) return null;
            return value.Length <= length ? value : value.Substring(value.Length - length);
        }
    }
}
