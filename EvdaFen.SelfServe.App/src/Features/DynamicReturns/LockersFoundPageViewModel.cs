/*
 * Page model for the lockers-found page; it adds no state or commands.
 */
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;


namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class LockersFoundPageViewModel : SecureViewModelBase
    {
        public LockersFoundPageViewModel()
        {

        }
    }
}
