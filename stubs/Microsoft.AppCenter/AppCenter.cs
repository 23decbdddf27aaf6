// Stand-in for the App Center SDK (not served). App Center's analytics and crash service is not
// rebuilt: every call is recorded as a line in the trace output.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly Guid InstallId = Guid.NewGuid();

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
            System.Diagnostics.Trace.WriteLine("[AppCenter] " + line);
        }
    }
}
