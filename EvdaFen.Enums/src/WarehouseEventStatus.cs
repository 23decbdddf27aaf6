/*
 * Status values for warehouse events; PickComplete, with value 1, is the only member.
 */
namespace EvdaFen.Enums
{
    public enum WarehouseEventStatus
    {
        PickComplete = 1
    }
}
