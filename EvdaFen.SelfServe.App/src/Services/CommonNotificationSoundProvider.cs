using System;
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Plays the audio cues through the device's system bell: one ring for a finished scan, two
    /// for an error.
    /// </summary>
    public class CommonNotificationSoundProvider : INotificationSoundProvider
    {
        private readonly ILogger _logger;

        private static string ClassName => "[CommonNotificationSoundProvider]";

        public CommonNotificationSoundProvider(ILogger logger)
        {
            _logger = logger;
        }

        public void PlayScanCompleted()
        {
            var methodId = $"{ClassName}.[PlayScanCompleted]";
            _logger.LogDebug(methodId);

            Ring(1);
        }

        public void PlayErrorEncountered()
        {
            var methodId = $"{ClassName}.[PlayErrorEncountered]";
            _logger.LogDebug(methodId);

            Ring(2);
        }

        private void Ring(int times)
        {
            var methodId = $"{ClassName}.[Ring]";
            try
            {
                for (var i = 0; i < times; i++)
                {
                    Console.Beep();
                }
            }
            catch (Exception e)
            {
                // A device without a bell stays silent; the cue is not worth failing a scan for.
                _logger.LogDebug($"{methodId} Unable to play the sound: {e.Message}");
            }
        }
    }
}
