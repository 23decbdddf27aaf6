/*
 * Page that binds its XAML to the base class's ViewModel; unlike the other two pages, it leaves
 * back-button handling to the base class.
 */
using EvdaFen.SelfServe.App.Pages;

using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public partial class DoorStillOpenPage : ExtendedContentPage<DoorStillOpenPageViewModel>
    {
        public DoorStillOpenPage(object initData) : base(initData)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }
    }
}
