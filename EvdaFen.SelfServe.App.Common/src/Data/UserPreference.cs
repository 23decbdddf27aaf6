/*
 * SQLite key-value table of user preferences, one row per unique name; the empty constructor lets
 * sqlite-net build rows.
 */
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data
{
    [Table("UserPreference")]
    public class UserPreference
    {
        [PrimaryKey] public string Name { get; set; }
        public string Value { get; set; }

        public UserPreference(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public UserPreference()
        {
        }
    }
}
