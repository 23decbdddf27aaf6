/*
 * Declares four parameterless callbacks, one each for door open, close, reopen and reclose.
 */
namespace EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording
{
    public interface IAppLockerActivityCallBack
    {
        void OnOpen();
        void OnClose();
        void OnReopen();
        void OnReclose();
    }
}
