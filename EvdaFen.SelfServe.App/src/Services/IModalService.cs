/*
 * Shows a door-open modal for a mode, with a title and extra text, or a question popup whose bool
 * answer is awaited.
 */
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Enums;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IModalService
    {
        void ShowDoorOpenModal(DoorOpenMode doorOpenMode, string doorOpenTitle, string additionalText);
        Task<bool> ShowPopupQuestionModal(string title, string message, string accept, string cancel);
    }
}
