using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;

namespace EvdaFen.SelfServe.App.Workflows.DynamicReturns
{
    /// <summary>
    /// Outcome of a demo lock operation, separating sign-in and connection failures from other
    /// errors.
    /// </summary>
    public enum DummyAppLockExecuteResult
    {
        Success,
        SignInFailed,
        UnableToConnect,
        OtherAppLockException,
        GeneralException,
    }

    /// <summary>
    /// Used to trigger finding and displaying lockers for returning
    /// in the Dynamic Workflow way.
    /// See: Workflows/DynamicReturns/DynamicReturn.md
    /// </summary>
    public interface IDynamicReturnsManager
    {
        /// <summary>
        /// When set, lock operations run in demo mode and report through DummyAppLockExecuteResult.
        /// </summary>
        bool DemoMode { get; set; }

        /// <summary>
        /// Start Running the workflow
        /// </summary>
        /// <returns></returns>
        Task Start();

        /// <summary>
        /// From BluetoothNotAvailable Start it again.
        /// </summary>
        /// <returns></returns>
        Task StartAgainFromBluetoothNotAvailable();

        /// <summary>
        /// From SearchAgain.
        /// </summary>
        /// <returns></returns>
        Task StartAgainFromSearchAgain();

        /// <summary>
        /// From helper page.
        /// </summary>
        /// <returns></returns>
        Task StartAgainFromHelperPage();

        /// <summary>
        /// From Presentation.
        /// </summary>
        void Done();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        Task OpenLock();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        void FindOtherLocations();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        /// <returns></returns>
        Task PotentialLockerNotSuitable(
            SuitableLockerFoundResult lockerFoundResult);

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        /// <param name="lockerConfirmedClosed"></param>
        void ReturnComplete(bool lockerConfirmedClosed);

        /// <summary>
        /// Called from the presentation to ask the user why a locker was not suitable.
        /// </summary>
        void RequestLockerNotSuitableReason();

        /// <summary>
        /// Retries after a locker was rejected, passing the rejected result and the activity code
        /// for the reason.
        /// </summary>
        Task TryAgainFromLockerNotSuitable(
            SuitableLockerFoundResult lockerFoundResult,
            ReturnsLockerActivityCode lockerActivityCode);

        /// <summary>
        /// Called from the presentation to cancel a locker that has already been opened.
        /// </summary>
        void CancelOpenedLocker();

        /// <summary>
        /// Retries after an unsuitable locker whose door was left open.
        /// </summary>
        Task TryAgainFromNotSuitableDoorStillOpen();

        /// <summary>
        /// Begins verifying that the return has been made.
        /// </summary>
        void VerifyReturn();

        /// <summary>
        /// Restarts the workflow so the user can return more items.
        /// </summary>
        Task StartAgainFromReturnMoreItems();

        /// <summary>
        /// Moves on to verifying the return.
        /// </summary>
        void ContinueToVerifyReturn();

        /// <summary>
        /// Called from the presentation to stop the locker search.
        /// </summary>
        void StopSearching();

        /// <summary>
        /// Called from the presentation to stop opening a locker.
        /// </summary>
        void StopOpening();
    }
}
