using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data
{
    /// <summary>
    /// One stored setting. Type names how Value is read: "bool", "int", "string" or "intarray".
    /// </summary>
    [Table("Setting")]
    public class Setting
    {
        [PrimaryKey] public string Name { get; set; }
        public string Value { get; set; }
        [NotNull] public string Type { get; set; }

        /// <summary>
        /// Required by SQLite-net for reading rows back.
        /// </summary>
        public Setting()
        {
        }

        public Setting(string name, string value, string type)
        {
            Name = name;
            Value = value;
            Type = type;
        }
    }
}
