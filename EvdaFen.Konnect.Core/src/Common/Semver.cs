using System;
using System.Globalization;
using System.Linq;

namespace EvdaFen.Konnect.Core.Common
{
    /// <summary>
    /// Major.minor.patch version as locks advertise it (three bytes) or as a device reports it
    /// (text such as "10.3"). Parts that are not given stay null and count as 0 when compared.
    /// </summary>
    public class Semver
    {
        public int? Major { get; protected set; }

        public int? Minor { get; protected set; }

        public int? Patch { get; protected set; }

        public Semver(int major, int? minor = null, int? patch = null)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
        }

        /// <summary>
        /// Takes the parts from the first three bytes: byte 0 is major, 1 minor and 2 patch. Missing
        /// bytes leave their parts null, so an empty array gives no version at all.
        /// </summary>
        public Semver(byte[] data)
        {
            data = data ?? new byte[0];
            Major = data.Length > 0 ? data[0] : (int?)null;
            Minor = data.Length > 1 ? data[1] : (int?)null;
            Patch = data.Length > 2 ? data[2] : (int?)null;
        }

        /// <summary>
        /// Parses "major[.minor[.patch]]"; anything after a '-' or '+' is ignored. Throws
        /// FormatException when the text holds no number.
        /// </summary>
        public Semver(string version)
        {
            if (string.IsNullOrWhiteSpace(version))
            {
                throw new FormatException("No version provided");
            }

            var parts = version.Trim().Split('-', '+')[0].Split('.');
            var numbers = parts.Take(3).Select(x => int.Parse(x, NumberStyles.Integer, CultureInfo.InvariantCulture)).ToArray();
            Major = numbers[0];
            Minor = numbers.Length > 1 ? numbers[1] : (int?)null;
            Patch = numbers.Length > 2 ? numbers[2] : (int?)null;
        }

        /// <summary>
        /// A version held as a number, e.g. 10.3 is major 10, minor 3.
        /// </summary>
        public Semver(double version) : this(version.ToString("0.###", CultureInfo.InvariantCulture))
        {
        }

        /// <summary>
        /// One number that orders versions: major * 1,000,000 + minor * 1,000 + patch. Null when the
        /// version has no major part.
        /// </summary>
        public int? GetSortableVersion()
        {
            if (!Major.HasValue)
            {
                return null;
            }

            return Major.Value * 1000000 + Minor.GetValueOrDefault() * 1000 + Patch.GetValueOrDefault();
        }

        public int CompareTo(Semver other)
        {
            return GetSortableVersion().GetValueOrDefault().CompareTo(other?.GetSortableVersion() ?? 0);
        }

        public bool Gte(Semver other)
        {
            return CompareTo(other) >= 0;
        }

        public bool Lt(Semver other)
        {
            return CompareTo(other) < 0;
        }

        /// <summary>
        /// The three parts as bytes, in advertising order; missing parts are 0.
        /// </summary>
        public byte[] ToArray()
        {
            return new[] { (byte)Major.GetValueOrDefault(), (byte)Minor.GetValueOrDefault(), (byte)Patch.GetValueOrDefault() };
        }

        public override string ToString()
        {
            var parts = new[] { Major, Minor, Patch }.TakeWhile(x => x.HasValue).Select(x => x.Value.ToString(CultureInfo.InvariantCulture));
            return string.Join(".", parts);
        }
    }
}
