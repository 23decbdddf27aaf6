/*
 * Audit actions on a bill of materials: child added, child removed, or changed.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyProductBillOfMaterialsAuditActionType
  {
    ChildAdded = 1,
    ChildRemoved = 2,
    Changed = 3,
  }
}
