using EvdaFen.SelfServe.App.Common.Enums;
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data
{
    /// <summary>
    /// One developer test switch, named after the toggle property that owns it.
    /// </summary>
    [Table("DevModeControlToggle")]
    public class DevModeControlToggle
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [NotNull]
        public string Name { get; set; }

        [NotNull]
        public DevModeControlToggleCategory Category { get; set; }

        public bool Value { get; set; }
    }
}
