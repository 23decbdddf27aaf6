/*
 * Holds settings for waste return conditioning: mandatory captures, container quantity limits,
 * condition capture with a default condition, and the lists of conditions and waste definitions.
 */
namespace EvdaFen.SelfServe.Configuration
{
    public class WasteReturnConditioningConfiguration
    {
        /// <summary>
        /// Only condition capture starts on. The integer settings start at 0, and both arrays start
        /// as null, because nothing here sets them.
        /// </summary>
        public WasteReturnConditioningConfiguration()
        {
            ConditionCaptureEnabled = true;
        }

        #region Properties

        public bool Enabled { get; set; }

        public bool SerialNumberCaptureMandatory { get; set; }
        public bool CustomerRefCaptureMandatory { get; set; }
        public bool ContainerQuantityCaptureEnabled { get; set; }
        public int ContainerDefaultQuantity { get; set; }
        public int ContainerMaxQuantity { get; set; }

        public bool ConditionCaptureEnabled { get; set; }
        public int DefaultConditionId { get; set; }

        public ReturnCondition[] ReturnConditions { get; set; }
        public WasteDefinition[] WasteDefinitions { get; set; }

        #endregion
    }
}
