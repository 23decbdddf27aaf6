/*
 * Contract with one awaitable entry point, BeginHelpAndSupport, and no other members.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Workflows
{
    public interface IHelpSupportManager
    {
        Task BeginHelpAndSupport();
    }
}
