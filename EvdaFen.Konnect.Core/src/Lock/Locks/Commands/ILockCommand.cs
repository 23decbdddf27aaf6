/*
 * A lock command builds the BleCommand to send, then handles the response bytes and returns a bool
 * to its caller.
 */
namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
    public interface ILockCommand
    {
        BleCommand Build();

        bool Handle(byte[] data);
    }
}
