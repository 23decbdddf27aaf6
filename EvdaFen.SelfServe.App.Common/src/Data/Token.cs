using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data
{
    /// <summary>
    /// A token kept under its name, e.g. "UserToken". CreatedDateTimeUtc plus ExpiresIn seconds
    /// tells when the access token runs out.
    /// </summary>
    [Table("Token")]
    public class Token : SQLiteObject
    {
        [PrimaryKey] public string Name { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string TokenType { get; set; }
        public int ExpiresIn { get; set; }
    }
}
