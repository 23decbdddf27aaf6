/*
 * Tells whether a carrier route is for delivery (1) or collection (2).
 */
namespace EvdaFen.Enums
{
    public enum CarrierRouteType
    {
        Delivery = 1,
        Collection = 2
    }
}
