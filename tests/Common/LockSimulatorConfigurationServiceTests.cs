using System.Linq;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Services.LockSimulatorConfigurationData;
using Xunit;

namespace EvdaFen.Tests.Common
{
    /// <summary>
    /// The test card's simulator configurations: named configurations are kept in SQLite and at
    /// most one of them stays selected.
    /// </summary>
    public class LockSimulatorConfigurationServiceTests
    {
        [Fact]
        public void StoredConfigurations_AreListed_AndSelectingOneUnselectsTheOthers()
        {
            using var folder = new CommonTestFolder();
            var service = new LockSimulatorConfigurationService(new LockSimulatorConfigurationSqlStore(folder.Logger, folder.OpenDatabase()));

            // Storing a configuration with Selected = true unselects the others. Storing under a
            // name that already exists replaces that entry. Storing it unselected leaves Bank B as
            // the only selected one.
            service.Store(new LockSimulatorJsonConfiguration { Name = "Bank A", JsonConfiguration = "[{\"LockId\":1}]", Selected = true });
            service.Store(new LockSimulatorJsonConfiguration { Name = "Bank B", JsonConfiguration = "[{\"LockId\":2}]", Selected = true });
            service.Store(new LockSimulatorJsonConfiguration { Name = "Bank A", JsonConfiguration = "[{\"LockId\":3}]", Selected = false });

            // A new service on a new connection shows that the configurations were written to
            // SQLite, not held in memory.
            var listed = new LockSimulatorConfigurationService(new LockSimulatorConfigurationSqlStore(folder.Logger, folder.OpenDatabase()));
            Assert.Equal(new[] { "Bank A", "Bank B" }, listed.GetConfigurations().Select(c => c.Name).OrderBy(n => n));
            Assert.Equal("Bank B", listed.GetConfigurations().Single(c => c.Selected).Name);
            Assert.Equal("[{\"LockId\":3}]", listed.GetConfiguration("Bank A").JsonConfiguration);

            // This can leave none selected, which is why the rule is "at most one".
            listed.SetAllNotSelected();
            Assert.DoesNotContain(listed.GetConfigurations(), c => c.Selected);

            listed.Remove(listed.GetConfiguration("Bank A"));
            Assert.Equal("Bank B", listed.GetConfigurations().Single().Name);
        }
    }
}
