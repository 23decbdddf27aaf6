/*
 * Collects the replies of the configuration sequence and derives two flags from the hub's extender
 * responses.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockSetConfigurationResult : CustomOperationResult
    {
        public bool IsInConfigMode { get; private set; }
        public bool DoorCountSet { get; private set; }
        public MLockSetConfigurationResult(LockOperationRequest request) : base(request)
        {}

        /// <summary>
        /// Each result is stored through the base first. An extender response of either known type
        /// then overwrites its flag, so the last matching reply wins, and other types are ignored.
        /// Both cases read Data[0], so those replies need at least one byte.
        /// </summary>
        public override void Add(LockOperationResult result)
        {
            base.Add(result);
            if (result is MLockExtenderCommandResponse extenderResponse)
            {
                switch (extenderResponse.ResponseType)
                {
                    case Consts.MLOCK_HUB_RESULT_SET_CONFIGURATION_STATE: // in config mode
                        IsInConfigMode = extenderResponse.Data[0] == 1;
                        break;
                    case Consts.MLOCK_HUB_RESULT_SET_NUMBER_OF_DOORS: // door count
                        DoorCountSet = extenderResponse.Data[0] != 0;
                        break;
                }
            }
        }
    }
}
