namespace EvdaFen.SelfServe.App.Common.PlatformInterfaces
{
    /// <summary>
    /// Version text that does not follow the XX.XX.XX format can break schema-version and
    /// log-pruning logic.
    /// </summary>
    public interface IAppVersionProvider
    {
        /// <summary>
        /// important: This should conform to XX.XX.XX format, for our current
        /// database schema version triggering & log pruning logic
        /// </summary>
        string Version { get; }
        string Build { get; }
    }
}
