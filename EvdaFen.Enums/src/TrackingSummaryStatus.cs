/*
 * Summarises tracking progress in eight states, with Unknown at zero serving as the default value.
 */
namespace EvdaFen.Enums
{
    public enum TrackingSummaryStatus
    {
        Unknown = 0,

        RequestReceived = 1,

        ReadyForDespatch = 2,

        EnrouteToInitialDestination = 3,

        DeliveredToInitialDestination = 4,

        DeliveredToInitialDestinationWithFurtherEvents = 5,

        Collected = 6,

        AtSortingDepot = 7
    }
}
