/*
 * Holds the on/off switch for app box opening.
 */
namespace EvdaFen.SelfServe.Configuration
{
    public class AppBoxOpeningConfiguration
    {
        #region Properties

        public bool Enabled { get; set; }

        #endregion
    }
}
