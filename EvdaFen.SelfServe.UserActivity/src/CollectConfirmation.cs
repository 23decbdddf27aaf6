/*
 * Adds no members; its fields and string form come from DeliveryItemBasedActivity.
 */
namespace EvdaFen.SelfServe.UserActivity {
    public class CollectConfirmation : DeliveryItemBasedActivity {
        
    }
}
