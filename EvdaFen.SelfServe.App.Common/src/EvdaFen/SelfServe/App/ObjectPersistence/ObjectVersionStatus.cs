/*
 * Outcome of a version and date stamp check; Unknown is the enum's default (zero) value.
 */
namespace EvdaFen.SelfServe.App.ObjectPersistence
{
    public enum ObjectVersionStatus
    {
        Unknown,
        Invalid,
        Stale,
        Valid
    }
}
