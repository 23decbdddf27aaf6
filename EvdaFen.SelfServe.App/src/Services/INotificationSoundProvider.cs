/*
 * Plays a sound for a completed scan or an encountered error.
 */
namespace EvdaFen.SelfServe.App.Services
{
    public interface INotificationSoundProvider
    {
        void PlayScanCompleted();
        void PlayErrorEncountered();
    }
}
