/*
 * Gives read-only access to the PersistentConfig held by the service.
 */
namespace EvdaFen.SelfServe.App.Common.Config
{
    public interface IPersistentConfigService
    {
        PersistentConfig Config { get; }

    }
}
