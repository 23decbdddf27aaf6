namespace EvdaFen.SelfServe.App.Common.Data.SQLitePersistence
{
    /// <summary>
    /// Secrets the build supplies. The project ships none: each value is a placeholder, as the
    /// configuration classes' client ids and secrets are.
    /// </summary>
    public static class EvdaFenVault
    {
        public static class Database
        {
            /// <summary>
            /// The key of an old encrypted database, used only to turn it back into plain text.
            /// </summary>
            public const string Key = "<database-key>";
        }
    }
}
