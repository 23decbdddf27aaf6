/*
 * Five attribute kinds; the first four reuse FieldCompanyPropertyType's first four numbers.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyAttributeType
  {
    PDAOrderPortalMaximumProductSelectionCount = 1,
    PDAOrderPortalMaximumCategorySelectionCOUNT = 2,
    OrderLimit = 3,
    OrderLimitPeriod = 4,
    ProblemType = 5
  }
}
