/*
 * Xamarin.Forms page that binds itself to its view model, then passes that view model the list of
 * app locks and the door-opening mode it was constructed with.
 */
using EvdaFen.SelfServe.App.Common.Enums;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EvdaFen.AppLockAccess;

namespace EvdaFen.SelfServe.App.Features.Dynamic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DynamicDoorOpeningPage : Pages.ExtendedContentPage<DynamicDoorOpeningPageViewModel>
    {
        public DynamicDoorOpeningPage(IList<IAppLockModel> dynamicDoors, DoorOpenMode mode)
        {
            InitializeComponent();
            // The binding context is set before the locks and mode are assigned, so the page's
            // bindings point at the same view model that receives them.
            BindingContext = ViewModel;

            ViewModel.AppLocks = dynamicDoors;
            ViewModel.PageMode = mode;
        }
    }
}
