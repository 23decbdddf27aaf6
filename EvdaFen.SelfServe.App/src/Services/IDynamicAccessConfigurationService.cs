/*
 * One synchronous yes or no check on whether the user is dynamic.
 */
namespace EvdaFen.SelfServe.App.Services
{
    public interface IDynamicAccessConfigurationService
    {
        bool UserIsDynamic();
    }
}
