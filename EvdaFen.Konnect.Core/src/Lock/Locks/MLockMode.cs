/*
 * MLock modes numbered 1 to 6. There is no zero member, so default(MLockMode) is an unnamed value.
 */
namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public enum MLockMode
    {
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3,
        Mode4 = 4,
        Mode5 = 5,
        Mode6 = 6
    }
}
