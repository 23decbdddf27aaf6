/*
 * Carries custom data read from the hub: a per-door map and, optionally, the bytes for one chosen
 * door.
 */
using System.Collections.Generic;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockGetCustomDataResponse : LockOperationResult
    {
        public byte[] CustomData { get; set; }
        public Dictionary<int, byte[]> CustomDataForDoors { get; private set; }

        public MLockGetCustomDataResponse(LockOperationRequest request) : base(request) { }

        /// <summary>
        /// Copies the map, so later changes to the caller's dictionary do not show here, though the
        /// byte arrays are shared. With doors {1, 3} and doorIndex 3, CustomData takes door 3's
        /// bytes; doorIndex 2 or none leaves it unchanged.
        /// </summary>
        internal void SetCustomData(Dictionary<int, byte[]> customDataForDoors, int? doorIndex = null)
        {
            CustomDataForDoors = new Dictionary<int, byte[]>(customDataForDoors);
            if (doorIndex.HasValue)
            {
                if (customDataForDoors.ContainsKey(doorIndex.Value))
                {
                    CustomData = customDataForDoors[doorIndex.Value];
                }
            }
        }
    }
}
