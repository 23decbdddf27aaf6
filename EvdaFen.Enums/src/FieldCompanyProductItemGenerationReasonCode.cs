/*
 * Why an item record was generated: serial number, SKU, or both changed.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyProductItemGenerationReasonCode
  {
    SerialNumberChanged = 1,
    SkuChanged = 2,
    SkuAndSerialNumberChanged = 3
  }
}
