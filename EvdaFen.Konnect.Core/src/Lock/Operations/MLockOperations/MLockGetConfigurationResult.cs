/*
 * Holds the locker configurations for a get-configuration request; the field stays null until
 * something assigns it.
 */
using System.Collections.Generic;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockGetConfigurationResult : LockOperationResult
    {
        public IEnumerable<MLockLockerConfiguration> Configuration;

        public MLockGetConfigurationResult(LockOperationRequest request) : base(request) { }
    }
}
