/*
 * Holds one product subtype, hazardous waste return labels, numbered 1.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyProductSubType
  {
    HazardousWasteReturnLabels = 1
  }
}
