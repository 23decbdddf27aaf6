/*
 * Code-behind for a compiled XAML page that builds its layout and binds it to the view model in
 * its ViewModel property.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.DynamicCollections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoorOpenModal : ExtendedContentPage<DoorOpenModalViewModel>
    {
        public DoorOpenModal()
        {
            InitializeComponent();
            // XAML binding paths on this page resolve against this view model's members.
            BindingContext = ViewModel;
        }
    }
}
