/*
 * Holds a lock's numeric identifier, name and lock type as plain settable properties.
 */
namespace EvdaFen.SelfServe.App.Features.LockerDoors
{
    public class LockModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string LockType { get; set; }
    }
}
