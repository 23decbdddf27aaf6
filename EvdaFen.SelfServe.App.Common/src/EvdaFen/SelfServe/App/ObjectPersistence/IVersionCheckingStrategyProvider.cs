/*
 * Supplies four version checking strategies (standard, short-lived, long-lived and unlimited
 * time), each from a parameterless call.
 */
namespace EvdaFen.SelfServe.App.ObjectPersistence
{
    public interface IVersionCheckingStrategyProvider
    {
        VersionCheckingStrategy Standard();

        VersionCheckingStrategy ShortLived();

        VersionCheckingStrategy LongLived();

        VersionCheckingStrategy UnlimitedTime();
    }
}
