/*
 * Expected app version plus an optional age limit in minutes; null means no age limit.
 */
namespace EvdaFen.SelfServe.App.ObjectPersistence
{
    public class VersionCheckingStrategy
    {
        public string Version { get; set; }
        public int? ValidMinutes { get; set; }
    }
}
