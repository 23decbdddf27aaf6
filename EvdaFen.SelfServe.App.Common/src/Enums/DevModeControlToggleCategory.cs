/*
 * Two categories of development-mode control toggles, one for each flow named.
 */
namespace EvdaFen.SelfServe.App.Common.Enums
{
    public enum DevModeControlToggleCategory
    {
        PickUpMyDelivery,
        OtaCollections
    }
}
