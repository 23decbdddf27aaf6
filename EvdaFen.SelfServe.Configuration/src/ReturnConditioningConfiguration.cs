/*
 * Holds settings for return conditioning: an Enabled flag, which captures are mandatory, and the
 * list of offered conditions.
 */
namespace EvdaFen.SelfServe.Configuration
{
    public class ReturnConditioningConfiguration
    {
        #region Properties

        public bool Enabled { get; set; }

        public bool SerialNumberCaptureMandatory { get; set; }
        public bool CustomerRefCaptureMandatory { get; set; }

        /// <summary>
        /// Nothing here sets this array, so it starts as null.
        /// </summary>
        public ReturnCondition[] ReturnConditions { get; set; }

        #endregion
    }
}
