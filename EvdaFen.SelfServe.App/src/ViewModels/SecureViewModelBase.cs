/*
 * Abstract view model base that adds nothing to ViewModelBase.
 */
namespace EvdaFen.SelfServe.App.ViewModels
{
    public abstract class SecureViewModelBase : ViewModelBase
    {
        protected SecureViewModelBase()
        {

        }
    }
}
