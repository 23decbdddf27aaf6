namespace EvdaFen.SelfServe.App.Common.Services.LockSimulatorConfigurationData
{
    using System.Collections.Generic;
    using EvdaFen.SelfServe.App.Common.Data;
    using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
    using EvdaFen.SelfServe.App.Common.Logging;

    /// <summary>
    /// LockSimulatorConfiguration SQL store.
    /// </summary>
    public class LockSimulatorConfigurationSqlStore : BaseSQLiteStore<LockSimulatorJsonConfiguration>, ILockSimulatorConfigurationStore
    {
        private static string ClassName => "[LockSimulatorConfigurationSqlStore]";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">Logger instance</param>
        /// <param name="connection">SQLite connection instance.</param>
        public LockSimulatorConfigurationSqlStore(ILogger logger, ISQLiteConnectionWrapper connection)
            : base(logger, connection)
        {
        }

        /// <summary>
        /// Store a configuration in the LockSimulatorConfiguration store.
        /// Also updates the Selected field for the rest of configurations.
        /// </summary>
        /// <param name="configuration">Configuration</param>
        public override int Store(LockSimulatorJsonConfiguration configuration)
        {
            var method = ClassName + ".[Store]";
            var result = base.Store(configuration);
            // Other rows are unselected only when the base store reports exactly one row written;
            // rows sharing this Name keep their Selected value.
            if (result == 1 && configuration.Selected)
                Connection.Execute($"UPDATE {nameof(LockSimulatorJsonConfiguration)} SET {nameof(LockSimulatorJsonConfiguration.Selected)} = false WHERE {nameof(LockSimulatorJsonConfiguration.Name)} <> ?", configuration.Name);

            // This is logged whatever the base store returned, including when nothing was written.
            Logger.LogVerbose($"{method} added configuration with Name [{configuration.Name}] to store");
            return result;
        }

        /// <summary>
        /// Store a list of configurations in the LockSimulatorConfiguration store.
        /// </summary>
        /// <param name="configurations">Configuration list.</param>
        public override void Store(IList<LockSimulatorJsonConfiguration> configurations)
        {
            var method = ClassName + ".[Store]";

            // A null list stores nothing and raises no error.
            if (configurations != null)
            {
                foreach (var config in configurations)
                {
                    // Each item goes through the single-item Store, so when several are selected,
                    // the last selected one in the list stays selected.
                    this.Store(config);
                }
            }
        }
    }    
}
