// Stand-in for the App Center SDK (not served). App Center's analytics and crash service is not
// rebuilt: every call is recorded as a line through AppCenter.Recorder, which the host points at
// the app's log.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly Guid InstallId = Guid.NewGuid();

        /// <summary>
        /// Where the stand-in records what it is given; by default the trace output.
        /// </summary>
        public static Action<string> Recorder { get; set; } = line => System.Diagnostics.Trace.WriteLine(line);

        /// <summary>
        /// Records the start with the services named. When Crashes is among them, an unhandled
        /// exception is recorded as a crash with the attachments Crashes.GetErrorAttachments gives.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Record($"Start services [{string.Join(", ", services.Select(s => s.Name))}]");

            if (services.Contains(typeof(Crashes.Crashes)))
            {
                AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
                    Crashes.Crashes.RecordCrash(args.ExceptionObject as Exception);
            }
        }

        public static void SetUserId(string userId)
        {
            Record($"SetUserId [{userId}]");
        }

        /// <summary>
        /// One install id for the life of the process.
        /// </summary>
        public static Task<Guid?> GetInstallIdAsync()
        {
            return Task.FromResult<Guid?>(InstallId);
        }

        internal static void Record(string line)
        {
            Recorder?.Invoke("[AppCenter] " + line);
        }
    }
}
