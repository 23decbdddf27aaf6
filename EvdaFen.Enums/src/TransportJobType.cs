/*
 * Kinds of transport job, numbered 1 to 6, leaving zero undefined.
 */
namespace EvdaFen.Enums
{
    public enum TransportJobType
    {
        TransportOnly = 1,
        TransportOnlyInbound = 2,
        WarehouseOrder = 3,
        WarehouseCollect = 4,
        SamedayJobBased = 5,
        NextDayJobBased = 6
    }
}
