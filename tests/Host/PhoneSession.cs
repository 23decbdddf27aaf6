using System;
using System.IO;
using EvdaFen.SelfServe.Host;
using Phone;

namespace EvdaFen.Tests.Host
{
    /// <summary>
    /// The app on the stand-in phone, started as `dotnet run --project host` starts it (with the
    /// config shipped beside the host) on a fresh phone; tests then type the screen's commands.
    /// Tests that use it belong in the "MockApi" collection.
    /// </summary>
    internal static class PhoneSession
    {
        /// <summary>
        /// Starts the app and lets its refresh settle; with a user, signs in as that user and
        /// returns the screen that follows (the home page).
        /// </summary>
        public static string Start(string user = null)
        {
            PhonePlatform.Init();
            Program.Start(Path.Combine(Path.GetTempPath(), "evdafen-host-" + Guid.NewGuid().ToString("N")), AppContext.BaseDirectory);
            var screen = Run("wait 5");
            return user == null ? screen : Run("type 1 " + user, "type 2 password", "tap 3", "wait 8");
        }

        /// <summary>Runs the commands in turn and returns the last screen.</summary>
        public static string Run(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
            {
                screen = PhonePlatform.Execute(command);
            }

            return screen;
        }
    }
}
