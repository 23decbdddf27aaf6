/*
 * Declares one query per activity kind; each takes a field person id and a day count and returns
 * an array.
 */
namespace EvdaFen.SelfServe.UserActivity {
    public interface IUserActivityService {
        ReturnConditioning[] ReturnConditionings(int fieldPersonId, int days);
        WasteConditioning[] WasteConditionings(int fieldPersonId, int days);
        ReturnLabelOrdering[] ReturnLabelOrders(int fieldPersonId, int days);
        CollectConfirmation[] CollectConfirmations(int fieldPersonId, int days);
    }
}
