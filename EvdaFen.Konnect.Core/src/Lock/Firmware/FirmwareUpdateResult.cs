using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Firmware
{
    /// <summary>
    /// Outcome of a batch: one result per lock, in the order the locks were given.
    /// </summary>
    public class FirmwareUpdateResult
    {
        public List<SingleFirmwareUpdateResult> Results { get; } = new List<SingleFirmwareUpdateResult>();

        public bool Success => Results.All(x => x.Success);
    }
}
