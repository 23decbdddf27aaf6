/*
 * Handles the four door events for a lock id. The field person may be null, and only opening takes
 * a job-based flag, which defaults to false.
 */
namespace EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording
{

    public interface IAppLockerActivityHandler
    {
        void HandleDoorReClosing(int lockId, int? fieldPersonId);
        void HandleDoorReOpening(int lockId, int? fieldPersonId);
        void HandleDoorOpening(int lockId, int? fieldPersonId, bool isJobBasedCollection = false);
        void HandleDoorClosing(int lockId, int? fieldPersonId);
    }
}
