/*
 * Sends one command byte, with an optional payload and encryption key, to a reader through the hub
 * controller resolved from the target lock.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class QReaderCommandRequest : MLockControllerRequest
    {
        public string EncryptionKey { get; }
        public byte Command { get; }
        public byte[] Data { get; }

        public QReaderCommandRequest(int lockId, int userId, string key, string encryptionKey, byte command, byte[] data = null) : base(LockOperation.MLockQReaderCommand, lockId, userId, key)
        {
            EncryptionKey = encryptionKey;
            Command = command;
            // A null payload becomes an empty array, so Data is never null.
            Data = data ?? new byte[]{ };
            Result = new QReaderCommandResponse(this);
        }

        /// <summary>
        /// Leaves EncryptionKey null for commands sent without a key.
        /// </summary>
        public QReaderCommandRequest(int lockId, int userId, string key, byte command, byte[] data = null) : this(lockId, userId, key, null, command, data)
        { }


        /// <summary>
        /// Replaces the constructor's response on each run, and returns true even when no
        /// controller is found.
        /// </summary>
        public override bool Execute(Lock.Locks.Lock @lock)
        {
            Result = new QReaderCommandResponse(this);
            GetController(@lock)?.Execute(this);
            return true;
        }
    }
}
