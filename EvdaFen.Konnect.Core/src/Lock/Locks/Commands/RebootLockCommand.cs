/*
 * Sends the reboot command as a single byte on a command marked with Disconnect set. Handle
 * returns false for every reply, so nothing the lock sends back completes this step; the rest
 * depends on the timeout path.
 */
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
	public class RebootLockCommand :ILockCommand
    {
        private ILog logger;
        private LockOperationRequest request;
        private global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock;
        private static readonly string TAG = typeof(RebootLockCommand).Name;

        public RebootLockCommand(ILog logger, LockOperationRequest request, global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock)
        {
            this.logger = logger;
            this.request = request;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            return new BleCommand
            {
                LockStep = LockStep.Reboot,
                Data = new byte[] { Consts.LOCK_COMMAND_REBOOT },
                Disconnect = true
            };
        }

        public bool Handle(byte[] data)
        {
			//reply from the PL is ignored to allow the timeout path to generate a disconnect when the reply is not forthcoming
            var handled = false;
			return handled;
        }
    }
}
