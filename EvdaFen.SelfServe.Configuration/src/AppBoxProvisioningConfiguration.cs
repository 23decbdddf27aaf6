/*
 * Holds the on/off switch for app box provisioning.
 */
namespace EvdaFen.SelfServe.Configuration
{
    public class AppBoxProvisioningConfiguration
    {
        #region Properties

        public bool Enabled { get; set; }

        #endregion
    }
}
