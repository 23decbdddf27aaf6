/*
 * Where goods leaving vanventory stock are sent: an engineer, a site or a job.
 */
namespace EvdaFen.Enums
{
    public enum VanventoryGoodsOutDestination
    {
        ToEngineer = 1,
        ToEvdaFenSite = 2,
        ToJob = 3
    }
}
