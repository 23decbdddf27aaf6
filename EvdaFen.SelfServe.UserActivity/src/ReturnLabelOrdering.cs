/*
 * Adds no members and derives straight from ActivityBase, so it has no delivery item fields.
 */
namespace EvdaFen.SelfServe.UserActivity {
    public class ReturnLabelOrdering : ActivityBase {
        
    }
}
