using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.ReturnConditioning;

namespace EvdaFen.SelfServe.App.Features.Returns
{
    /// <summary>
    /// Converts between the company's configured return conditions and the state held on a return
    /// item; both carry the same id and description.
    /// </summary>
    public static class ReturnConditionExtensions
    {
        public static ReturnItemState ToReturnState(this ReturnCondition returnCondition)
        {
            return new ReturnItemState(returnCondition.Id, returnCondition.Description);
        }

        public static ReturnCondition ToReturnCondition(this ReturnItemState returnItemState)
        {
            return new ReturnCondition
            {
                Id = returnItemState.Id,
                Description = returnItemState.Description
            };
        }
    }
}
