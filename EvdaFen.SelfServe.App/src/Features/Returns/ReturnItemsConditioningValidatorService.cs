using System.Collections.Generic;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.ReturnConditioning;

namespace EvdaFen.SelfServe.App.Features.Returns
{
    /// <summary>
    /// Checks each return item against the field company's return conditioning rules: a serial
    /// number or customer reference that the company makes mandatory must be filled in.
    /// </summary>
    public class ReturnItemsConditioningValidatorService : IReturnItemsConditioningValidatorService
    {
        private readonly IApplicationController _applicationController;
        private readonly ILogger _logger;

        private static string ClassName => "[ReturnItemsConditioningValidatorService]";

        public ReturnItemsConditioningValidatorService(IApplicationController applicationController, ILogger logger)
        {
            _applicationController = applicationController;
            _logger = logger;
        }

        /// <summary>
        /// Keyed by tracking number; without return conditioning rules nothing is mandatory.
        /// </summary>
        public IDictionary<string, ReturnItemsConditioningValidatorResult> GetInvalidResults(ReturnItemsConditioningInstance instance)
        {
            var methodId = $"{ClassName}.[GetInvalidResults]";
            var invalidResults = new Dictionary<string, ReturnItemsConditioningValidatorResult>();
            // No field company configuration counts the same as no rules.
            var rules = _applicationController.FieldCompanyConfiguration?.ReturnConditioning;

            // A null instance or item list gives an empty dictionary, the same answer as "all
            // items valid". Nothing is logged in that case.
            if (rules == null || instance?.Items == null)
            {
                return invalidResults;
            }

            foreach (var item in instance.Items)
            {
                var result = new ReturnItemsConditioningValidatorResult
                {
                    SerialNumberIsInvalid = rules.SerialNumberCaptureMandatory && string.IsNullOrWhiteSpace(item.SerialNumber),
                    CustomerRefIsInvalid = rules.CustomerRefCaptureMandatory && string.IsNullOrWhiteSpace(item.CustomerRef)
                };

                if (result.SerialNumberIsInvalid || result.CustomerRefIsInvalid)
                {
                    // The indexer keeps one entry per tracking number: a later item with the same
                    // number replaces the earlier result instead of throwing.
                    invalidResults[item.TrackingNumber] = result;
                }
            }

            // With repeated tracking numbers the first figure can be lower than the real number of
            // invalid items.
            _logger.LogDebug($"{methodId} {invalidResults.Count} of {instance.Items.Count} items invalid");
            return invalidResults;
        }
    }
}
