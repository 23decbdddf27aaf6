using System;

namespace EvdaFen.SelfServe.App.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// False for null, empty or white space.
        /// </summary>
        public static bool HasValue(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// The number the text holds, or null when it holds none.
        /// </summary>
        public static int? AsInt(this string value)
        {
            return int.TryParse(value, out var result) ? result : (int?) null;
        }

        public static int AsInt(this string value, int defaultValue)
        {
            return value.AsInt() ?? defaultValue;
        }

        /// <summary>
        /// An absolute URI; throws for text that is not one.
        /// </summary>
        public static Uri AsUri(this string value)
        {
            return new Uri(value, UriKind.Absolute);
        }

        /// <summary>
        /// Hides a secret for the log: all but its last four characters become '*', so "12345678"
        /// gives "****5678" and a text of four characters or fewer is hidden whole.
        /// </summary>
        public static string Mask(this string value)
        {
            if (string.IsNullOrEmpty(value)) return value;

            const int visible = 4;
            if (value.Length <= visible) return new string('*', value.Length);

            return new string('*', value.Length - visible) + value.Substring(value.Length - visible);
        }
    }
}
