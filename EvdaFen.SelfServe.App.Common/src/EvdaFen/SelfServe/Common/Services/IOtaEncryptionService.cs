/*
 * Produces a string hash from one-time access parameters whose type comes from the imported lock
 * SDK namespace.
 */
using EvdaFen.AppLockSDK.SeldavanUtils;

namespace EvdaFen.SelfServe.Common.Services
{
    public interface IOtaEncryptionService
    {
        string GenerateHash(OneTimeAccessHashParams hashParams);
    }
}
