/*
 * Eight client kit kinds numbered 1 to 8, with none at 0.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyClientKitType
  {
    ClientKit1 = 1,
    ClientKit2 = 2,
    WebLabels = 3,
    Wms = 4,
    IntegratedEdi = 5,
    WebService = 6,
    ClientKitWeb = 7,
    GenericReturnLabels = 8
  }
}
