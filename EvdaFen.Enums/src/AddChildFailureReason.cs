/*
 * Lists the reasons an attempt to add a child can be refused.
 */
namespace EvdaFen.Enums
{
    public enum AddChildFailureReason
    {
        SiblingAlreadyExists = 0,
        CannotAddSelf = 1,
        CannotAddAncestor = 2,
        ProductSuspended = 3,
        ProductNotValidType = 4
	}
}
