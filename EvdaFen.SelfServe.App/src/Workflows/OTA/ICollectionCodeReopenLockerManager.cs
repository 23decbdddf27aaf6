using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Workflows.OTA
{
    /// <summary>
    /// Used to trigger finding, displaying and opening lockers that can be reopened.
    /// There are two use cases:
    ///     1. After a normal return with an unclosed door - reopen the last locker
    ///        and allow removal/closure of door. Ensuring that no lockers are accidentally
    ///        left unclosed with items in.
    /// 
    ///     2. After an IdleUser timeout on either an in progress or complete
    ///        return. Open any lockers to remove items or close doors.
    /// 
    /// See: Workflows/OTA/ReopenLocker/ReopenLocker.md
    /// </summary>
    public interface ICollectionCodeReopenLockerManager
    {
        /// <summary>
        /// True it should publish the Reopened event.
        /// False it should publish the CompleteDone event.
        /// </summary>
        bool PublishReopenedEvent { get; }

        /// <summary>
        /// Start returns process.
        /// See Workflows/ReopenLocker folder.
        ///     ReopenLocker
        /// </summary>
        /// <returns></returns>
        Task StartAsync();

        /// <summary>
        /// Called from presentation
        /// </summary>
        /// <returns></returns>
        Task StartAgainAsync();

        /// <summary>
        /// Cancel the ReopenLockerWorkflow.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        /// <returns></returns>
        Task StopSearchingAsync();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        /// <returns></returns>
        Task ReopenLockersAsync();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        /// <returns></returns>
        Task StopOpeningAsync();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        /// <returns></returns>
        Task ReopeningCompleteAsync(bool openAnotherLocker);

        /// <summary>
        /// Called from the bus or the presentation.
        /// </summary>
        /// <returns></returns>
        Task ReopeningCompleteConfirmedAsync();

        /// <summary>
        /// Called whenever exiting the returns workflow.
        ///
        /// Allows us to return home and kill the workflow.
        /// </summary>
        void Done();
    }
}
