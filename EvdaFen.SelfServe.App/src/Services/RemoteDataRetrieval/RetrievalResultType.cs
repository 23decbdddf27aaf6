/*
 * Five outcome values a retrieval can report: new data, unchanged, or one of three failure kinds.
 */
namespace EvdaFen.SelfServe.App.Services.RemoteDataRetrieval
{
    public enum RetrievalResultType
    {
        NewData,
        UnChanged,
        Error,
        Disconnected,
        NotSuccessStatusCode
    }
}
