/*
 * One parameterless callback for when a locker's state becomes known.
 */
namespace EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording
{
    public interface ILockerStateCallBack
    {
        void OnLockerStateKnown();
    }
}
