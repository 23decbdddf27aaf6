/*
 * Picks which field a min/max history entry covers: minimum stock, maximum stock or minimum
 * supplier order quantity.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyProductMinMaxHistoryFieldType
  {
    MinStock = 1,
    MaxStock = 2,
    MinSuppierOrderQty = 3
  }
}
