/*
 * Classifies a loaded versioned, date-stamped object as Invalid, Valid or Stale against a
 * strategy. A version that differs from the strategy's is Invalid at once; otherwise, when the
 * strategy sets a minute limit, a stamp older than the current UTC time minus that limit is Stale.
 * The object's runtime type and the outcome are written to the debug log.
 */
using System;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.SelfServe.App.ObjectPersistence
{
    public class VersionAndDateStampValidator : IVersionAndDateStampValidator
    {
        private readonly ILogger _logger;

        public VersionAndDateStampValidator(ILogger logger)
        {
            _logger = logger;
        }

        public ObjectVersionStatus Validate(IVersionedAndDateStampedObject returnedObject, VersionCheckingStrategy validationStrategy)
        {
            LogGenericType(returnedObject.GetType());

            // Plain string equality, so the comparison is exact and case-sensitive.
            var versionMatches = returnedObject.Version == validationStrategy.Version;

            // Returns before the result is logged, so Invalid outcomes produce no "Object is"
            // line.
            if (!versionMatches)
                return ObjectVersionStatus.Invalid;

            var result = ObjectVersionStatus.Valid;

            if (validationStrategy.ValidMinutes.HasValue)
            {
                // With ValidMinutes 60 and the clock at 12:00 UTC, staleBefore is 11:00; a stamp
                // of 10:59 is Stale, while exactly 11:00 is Valid because the comparison is
                // strict.
                var staleBefore = DateTime.UtcNow.Subtract(TimeSpan.FromMinutes(validationStrategy.ValidMinutes.Value));
                result = returnedObject.DateStamp < staleBefore ? ObjectVersionStatus.Stale : ObjectVersionStatus.Valid;
            }

            _logger.LogDebug($"Object is {result}");
            return result;
        }

        /// <summary>
        /// Builds a label such as "Validating
        /// VersionedAndDateStampedObject`1&lt;Some.Namespace.Foo&gt;", since Name keeps the generic
        /// arity suffix; a non-generic type yields "Validating Foo&lt;&gt;".
        /// </summary>
        private void LogGenericType(Type t)
        {
            try
            {
                var name = "Validating " + t.Name + "<";

                foreach (var gt in t.GetGenericArguments())
                {
                    if (!gt.IsGenericParameter)
                        name += $"{gt},";
                }

                if (name.EndsWith(","))
                    name = name.Substring(0, name.Length - 1);

                name += ">";
                _logger.LogDebug(name);
            }
            catch{
                // do nothing, this is only for debugging
            }
        }
    }
}
