/*
 * Numbers eight services from 1 to 8; no member is 0, so the default matches none.
 */
namespace EvdaFen.Enums
{
    public enum Service
    {
        SeldavanTms = 1,
        TechServicesDelivery = 2,
        CanFeedIntoOvernightNetwork = 3,
        ReturnsRerouting = 4,
        TripPlanning = 5,
        DepotOps = 6,
        myEvdaFenRelabelling = 7,
        OrderManagement = 8
    }
}
