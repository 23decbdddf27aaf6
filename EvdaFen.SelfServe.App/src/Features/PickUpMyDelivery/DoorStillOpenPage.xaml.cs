/*
 * Shows an error-styled page telling the user the door is still open, with a continue action that
 * calls the pick-up manager's opening-complete confirmation. The view model sets its header in the
 * constructor and builds the command in Init.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoorStillOpenPage : PickUpMyDeliveryContentPage<DoorStillOpenPageViewModel>
    {
        public DoorStillOpenPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager) : base(pickUpMyDeliveryManager)
        {
            #region InitializeComponent - Auto generated, Do not change
            this.InitializeComponent();
            #endregion
        }
    }
    public class DoorStillOpenPageViewModel : PickUpMyDeliveryViewModelBase
    {
        public DoorStillOpenPageViewModel()
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.PickUpMyDelivery_DoorStillOpen;
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Built in Init, after base.Init runs, rather than in the constructor; until Init is
            // called, ContinueCommand stays null.
            ContinueCommand = CommandFactory.Create(PickUpMyDeliveryManager.OpeningCompleteConfirmedAsync);
        }

        private ICommand _continueCommand;
        public ICommand ContinueCommand
        {
            get => _continueCommand;
            // Uses SetProperty so a binding to ContinueCommand can see the command assigned later
            // in Init.
            set => SetProperty(ref _continueCommand, value);
        }
    }
}
