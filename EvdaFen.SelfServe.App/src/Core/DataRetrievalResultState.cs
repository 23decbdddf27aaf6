namespace EvdaFen.SelfServe.App.Core
{
    /// <summary>
    /// Outcome of a config retrieval or a data refresh. StaleConfig means cached data is used
    /// because fresh data could not be had.
    /// </summary>
    public enum DataRetrievalResultState
    {
        Ok,
        Error,
        NoSignal,
        UnAuthenticated,
        StaleConfig
    }
}
