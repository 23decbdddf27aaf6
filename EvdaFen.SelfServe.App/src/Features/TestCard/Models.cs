/*
 * Three enums with positional values, so Unknown, Small and NotDynamic are each enum's default.
 */
namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public enum SecondaryKeyType
    {
        Unknown, FreeDoor, Engineer
    }
    public enum DoorSize
    {
        Small,
        Medium,
        Large,
        ExtraLarge
    }
    public enum DynamicState { NotDynamic, AvailableForDynamic, ContainsReturn, ContainsDelivery }
}
