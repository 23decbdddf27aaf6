/*
 * Declares a check that grades a versioned, date-stamped object against a given version checking
 * strategy.
 */
namespace EvdaFen.SelfServe.App.ObjectPersistence
{
    public interface IVersionAndDateStampValidator
    {
        ObjectVersionStatus Validate(IVersionedAndDateStampedObject returnedObject, VersionCheckingStrategy validationStrategy);
    }
}
