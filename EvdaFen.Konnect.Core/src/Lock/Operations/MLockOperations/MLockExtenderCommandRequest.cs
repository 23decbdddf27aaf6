/*
 * Sends a raw extender command byte and payload to the hub controller resolved from the target
 * lock, collecting the reply in an MLockExtenderCommandResponse.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockExtenderCommandRequest : MLockControllerRequest
    {
        public byte Command { get; }
        public byte[] Data { get; }

        public MLockExtenderCommandRequest(int lockId, int userId, string key, byte command, byte[] data) : base(LockOperation.MLockExtenderCommand, lockId, userId, key)
        {
            Command = command;
            Data = data;
            Result = new MLockExtenderCommandResponse(this);
        }

        /// <summary>
        /// Uses an empty payload, not null, for commands without data.
        /// </summary>
        public MLockExtenderCommandRequest(int lockId, int userId, string key, byte command) : this(lockId, userId, key, command, new byte[] { })
        { }

        public override bool Execute(Lock.Locks.Lock @lock)
        {
            // A new response replaces the one made in the constructor, so a re-run does not reuse
            // an earlier reply; true is returned even when no controller is found.
            Result = new MLockExtenderCommandResponse(this);
            GetController(@lock)?.Execute(this);
            return true;
        }
    }
}
