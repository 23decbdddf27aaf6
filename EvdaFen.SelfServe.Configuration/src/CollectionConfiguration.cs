/*
 * Holds the on/off switch for collection.
 */
namespace EvdaFen.SelfServe.Configuration
{
    public class CollectionConfiguration
    {
        #region Properties

        public bool Enabled { get; set; }

        #endregion
    }
}
