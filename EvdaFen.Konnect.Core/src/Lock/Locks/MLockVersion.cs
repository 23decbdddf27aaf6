/*
 * Converts an MLock firmware version between a Semver and a two-value form whose first value packs
 * major into bit indexes 4–7 and minor into 0–3, with patch as the second value.
 */
using EvdaFen.Konnect.Core.Common;
using System.Collections;
using System.Collections.Generic;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public class MLockVersion
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public int Patch { get; set; }

        public MLockVersion(Semver version)
        {
            // Missing Semver parts become 0.
            Major = version.Major.GetValueOrDefault();
            Minor = version.Minor.GetValueOrDefault();
            Patch = version.Patch.GetValueOrDefault();
        }

        public MLockVersion(byte majorMinor, byte patch)
        {
            BitArray bits = new BitArray(new byte[1] { majorMinor });

            this.Major = bits.GetNumber(4, 4);
            this.Minor = bits.GetNumber(0, 4);
            this.Patch = patch;
        }

        public Semver ToSemVer()
        {
            return new Semver(this.Major, this.Minor, this.Patch);
        }

        public int[] ToArray()
        {
            BitArray bits = new BitArray(8);

            BitArray major = new BitArray(new int[] { Major });
            BitArray minor = new BitArray(new int[] { Minor });

            // Only four bits of each part are copied, so a Major of 17 comes out as 1; Patch is
            // returned as given, not cut to a byte.
            bits[0] = minor[0];
            bits[1] = minor[1];
            bits[2] = minor[2];
            bits[3] = minor[3];
            bits[4] = major[0];
            bits[5] = major[1];
            bits[6] = major[2];
            bits[7] = major[3];

            return new int[2] { bits.ToByte(), Patch };
        }

    }
}
