namespace EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording
{
    /// <summary>
    /// Records door activity and tells the registered callbacks about it.
    /// </summary>
    public interface IAppLockerActivityService
    {
        void HandleDoorOpening(int lockId, int? fieldPersonId, bool isJobBasedCollection = false);
        void HandleDoorClosing(int lockId, int? fieldPersonId);
        void HandleDoorReOpening(int lockId, int? fieldPersonId);
        void HandleDoorReClosing(int lockId, int? fieldPersonId);
    }
}
