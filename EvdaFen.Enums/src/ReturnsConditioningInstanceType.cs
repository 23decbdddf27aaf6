/*
 * ReturnItems is 0 and WasteItems 1, so the default is ReturnItems.
 */
namespace EvdaFen.Enums
{
	public enum ReturnsConditioningInstanceType
	{
		ReturnItems = 0,
		WasteItems = 1,
	}
}
