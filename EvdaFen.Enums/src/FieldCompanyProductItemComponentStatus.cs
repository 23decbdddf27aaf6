/*
 * Component states stored as short. Three names match FieldCompanyProductItemEventType members 89
 * to 91, but the numbers differ, so a cast between the two enums does not preserve names.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyProductItemComponentStatus : short
  {
    Tentative = 1,
    UsedForKitting = 2,
    FaultFoundDuringKitting = 3,
    NotRequiredForKitting = 4
  }
}
