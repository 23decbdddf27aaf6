/*
 * Two file sequence kinds, both for order files, numbered 1 and 2.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyFileSequenceType
  {
    PelvitiaOrderFiles = 1,
    PelvitiaCsOrderFiles = 2
  }
}
