/*
 * Checks a return conditioning instance and returns its results in a dictionary keyed by string.
 */
using System.Collections.Generic;
using EvdaFen.SelfServe.ReturnConditioning;

namespace EvdaFen.SelfServe.App.Features.Returns
{
    public interface IReturnItemsConditioningValidatorService
    {
        IDictionary<string, ReturnItemsConditioningValidatorResult> GetInvalidResults(ReturnItemsConditioningInstance instance);
    }
}
