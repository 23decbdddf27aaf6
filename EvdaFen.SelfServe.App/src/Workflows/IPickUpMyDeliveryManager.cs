using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Features.Dynamic;

namespace EvdaFen.SelfServe.App.Workflows
{
    /// <summary>
    /// See: Workflows/PickupMyDelivery/PickupMyDelivery.
    /// </summary>
    public interface IPickUpMyDeliveryManager
    {
        /// <summary>
        /// Door choices offered to the user; it is settable so presentation can replace the list.
        /// </summary>
        IList<DoorMultiStageSelectLabelOption> DoorOptions { get; set; }
        
        /// <summary>
        /// Locks the workflow works with; read-only to callers.
        /// </summary>
        AppLocks Locks { get; }

        /// <summary>
        /// Start returns process.
        /// See Workflows/PickupMyDelivery folder.
        ///     PickupMyDelivery
        /// </summary>
        /// <returns></returns>
        Task StartAsync();

        /// <summary>
        /// Called from presentation
        /// </summary>
        /// <returns></returns>
        Task StartAgainAsync();

        /// <summary>
        /// Cancel the PickupMyDeliveryWorkflow.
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
        Task OpenLockersAsync();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        /// <returns></returns>
        Task StopOpeningAsync();

        /// <summary>
        /// Called from the presentation.
        /// </summary>
        /// <returns></returns>
        Task OpeningCompleteAsync(bool openAnotherLocker);

        /// <summary>
        /// Called from the bus or the presentation.
        /// </summary>
        /// <returns></returns>
        Task VerifyAsync();

        /// <summary>
        /// Called from the presentation
        /// </summary>
        /// <returns></returns>
        Task OpeningCompleteConfirmedAsync();

        /// <summary>
        /// Called whenever exiting the returns workflow.
        ///
        /// Allows us to return home and kill the workflow.
        /// </summary>
        void Done();
    }
}
