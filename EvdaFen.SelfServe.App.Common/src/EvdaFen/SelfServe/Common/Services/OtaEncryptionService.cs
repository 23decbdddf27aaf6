/*
 * Exposes the SDK's one-time-access hash generation through an injectable service interface,
 * passing parameters straight through.
 */
using EvdaFen.AppLockSDK.SeldavanUtils;

namespace EvdaFen.SelfServe.Common.Services
{
    public class OtaEncryptionService : IOtaEncryptionService
    {
        public string GenerateHash(OneTimeAccessHashParams hashParams)
        {
            return OneTimeAccessEncryption.GenerateHash(hashParams);
        }
    }
}
