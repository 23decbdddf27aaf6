/*
 * Closes the generic ExtendedLockInfo over UKCustomData, passing lock info and keys straight to
 * the base constructor.
 */
using EvdaFen.Barcodes;
using EvdaFen.Konnect.Core.Lock;
using System.Runtime.CompilerServices;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public class ExtendedLockInfo : ExtendedLockInfo<UKCustomData>
    {
        public ExtendedLockInfo(LockInfo lockInfo, Keys keys) : base(lockInfo, keys) { }
    }
}
