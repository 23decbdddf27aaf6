using System;
using System.IO;
using System.Linq;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.Host;
using Phone;
using Xamarin.Forms;

namespace EvdaFen.Tests.Host
{
    /// <summary>
    /// The app on the stand-in phone, started as `dotnet run --project host` starts it (with the
    /// config shipped beside the host) on a fresh phone; tests then type the screen's commands.
    /// Tests that use it belong in the "MockApi" collection.
    /// </summary>
    internal static class PhoneSession
    {
        private static Application _app;

        /// <summary>
        /// Closes the app of an earlier session, then starts the app with the host's config and
        /// lets its refresh settle; with a user, signs in as that user and returns the screen that
        /// follows (the home page).
        /// </summary>
        public static string Start(string user = null)
        {
            Close();
            PhonePlatform.Init();
            _app = Program.Start(Directory.CreateTempSubdirectory("evdafen-host-").FullName, AppContext.BaseDirectory);
            var screen = WaitFor("SignInPage)");
            return user == null ? screen : SignIn(screen, user);
        }

        /// <summary>Signs in from the sign-in page on screen and waits for the home page.</summary>
        public static string SignIn(string screen, string user)
        {
            Run(Type(screen, "(User name)", user), Type(screen, "(Password)", "password"), Tap(screen, "[Sign in]"));
            return WaitFor("(HomePage)");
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

        /// <summary>Waits, a second at a time and up to a minute, for text to be on the screen.</summary>
        public static string WaitFor(string text)
        {
            var screen = Run("show");
            for (var second = 0; second < 60 && !screen.Contains(text); second++)
            {
                screen = Run("wait 1");
            }

            return screen;
        }

        /// <summary>The tap on the first element of the screen whose line holds text.</summary>
        public static string Tap(string screen, string text) => "tap " + Number(screen, text);

        /// <summary>Typing value into the first entry of the screen whose line holds text.</summary>
        public static string Type(string screen, string text, string value) => $"type {Number(screen, text)} {value}";

        /// <summary>Choosing option in the first picker of the screen whose line holds text.</summary>
        public static string Pick(string screen, string text, string option) => $"pick {Number(screen, text)} {option}";

        private static string Number(string screen, string text) =>
            screen.Split('\n').First(x => x.Contains(text)).Trim().Split('.')[0];

        /// <summary>
        /// The phone destroys the earlier app: its page disappears and the app drops its message
        /// subscriptions, so nothing of it answers the next app's messages.
        /// </summary>
        private static void Close()
        {
            if (_app == null)
            {
                return;
            }

            _app.MainPage = new ContentPage();
            // The instance the app registers as its IMessagingCenter; the container may be another
            // test's by now.
            MessagingCenter.Instance.Send(new ApplicationDestroyed(), nameof(ApplicationDestroyed));
            Run("wait 1");
            _app = null;
        }
    }
}
