/*
 * Contract with one awaitable entry point, StartPickupMyDelivery, and no other members.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Workflows
{
    public interface ICollectionManager
    {
        Task StartPickupMyDelivery();
    }
}
