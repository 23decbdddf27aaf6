/*
 * Bit-flag set of lock manager features. Only the empty value Unspecified is defined.
 */
using System;

namespace EvdaFen.Konnect.Core.Lock
{
    [Flags]
    public enum LockManagerFeature
    {
        Unspecified = 0
    }
}
