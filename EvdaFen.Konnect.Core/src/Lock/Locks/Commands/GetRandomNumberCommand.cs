/*
 * Asks the lock for a random number and stores the returned bytes on the lock. For EleLock2 locks
 * it then sends an extended sign-in at once, which is how ExtendedSignInCommand retries after a
 * failed attempt.
 */
using System.Linq;

using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
    public class GetRandomNumberCommand : ILockCommand
	{
	    private ILog logger;
	    private LockOperationRequest request;
	    private global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock;
	    private static readonly string TAG = typeof(GetRandomNumberCommand).Name;

		public GetRandomNumberCommand(ILog logger, LockOperationRequest request, global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock)
		{
	        this.logger = logger;
	        this.request = request;
	        this.@lock = @lock;
		}

	    public BleCommand Build()
	    {
			return new BleCommand
			{
				LockStep = LockStep.GetRandomNumber,
				Data = new[] { Consts.LOCK_COMMAND_GETRANDOMNUMBER }
			};
	    }

	    public bool Handle(byte[] data)
	    {
		    var handled = false;
		    if (data[0] == Consts.LOCK_RESULT_GETRANDOMNUMBER)
		    {
			    // The two bytes after the start of the reply are skipped and up to ten bytes are
			    // kept.
			    @lock.RandomNumber = data.Skip(2).Take(10).ToArray();
				// Other lock types leave handled false and send nothing.
				if (@lock is EleLock2)
				{
					handled = true;
					var commandToSend = new ExtendedSignInCommand(logger, request, @lock).Build();

					@lock.SendCommand(commandToSend);
				}
		    }
			return handled;
	    }
	}
}
