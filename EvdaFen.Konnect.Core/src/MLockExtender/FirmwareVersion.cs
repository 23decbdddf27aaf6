/*
 * Decodes a two-byte firmware version: the high nibble of byte 0 is Major, the low nibble is
 * Minor, and byte 1 is Patch, so {0x23, 0x05} gives 2.3.5.
 */
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Konnect.Core.MLockExtender
{
    public class FirmwareVersion : Semver
    {
        public FirmwareVersion(byte[] data)
            : base(0d)
        {
            Major = data[0] >> 4;
            Minor = data[0] & 0xf;
            Patch = data[1];
        }
    }
}
