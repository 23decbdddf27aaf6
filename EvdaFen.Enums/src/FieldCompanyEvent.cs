/*
 * Five field company events, from bulletins to an allocation extract, numbered 1 to 5.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyEvent
  {
    ServiceBulletin = 1,
    UncollectedDeliveriesBulletin = 2,
    UncollectedReturnsBulletin = 3,
    CollectedReturnsBulletin = 4,
    VirtualEngineerAllocationExtract = 5
  }
}
