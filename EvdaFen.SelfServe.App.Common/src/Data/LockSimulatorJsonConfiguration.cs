/*
 * SQLite table of named JSON lock-simulator configurations, one row per unique name, each flagged
 * as selected or not.
 */
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data
{
    [Table("LockSimulatorJsonConfiguration")]
    public class LockSimulatorJsonConfiguration
    {
        [PrimaryKey] public string Name { get; set; }
        [NotNull] public string JsonConfiguration { get; set; }
        public bool Selected { get; set; }
    }
}
