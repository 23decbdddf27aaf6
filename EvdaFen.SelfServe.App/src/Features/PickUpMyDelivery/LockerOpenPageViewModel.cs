/*
 * Backs the page shown once a locker door has opened during pick-up. Init expects a tuple of the
 * door-open result and the pick-up manager. From that tuple it takes the manager and builds the
 * locker bank and door captions. Any other init value sends the user home with an error notice.
 * The commands show an info popup about another locker bank, tell the manager that opening is
 * complete, or start verification.
 */
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;
using System;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    public class LockerOpenPageViewModel : PickUpMyDeliveryViewModelBase
    {
        private ICommand _lockerBankInfoCommand;
        private ICommand _openNextLockerCommand;
        private ICommand _verifyCommand;
        private string _lockerBankTitle;
        private string _doorTitle;

        public ICommand LockerBankInfoCommand
        {
            get
            {
                return _lockerBankInfoCommand;
            }
            set
            {
                SetProperty(ref _lockerBankInfoCommand, value);
            }
        }

        public ICommand OpenNextLockerCommand
        {
            get
            {
                return _openNextLockerCommand;
            }
            set
            {
                SetProperty(ref _openNextLockerCommand, value);
            }
        }

        public ICommand VerifyCommand
        {
            get
            {
                return _verifyCommand;
            }
            set
            {
                SetProperty(ref _verifyCommand, value);
            }
        }

        public string LockerBankTitle
        {
            get
            {
                return _lockerBankTitle;
            }
            set
            {
                SetProperty(ref _lockerBankTitle, value);
            }
        }

        public string DoorTitle
        {
            get
            {
                return _doorTitle;
            }
            set
            {
                SetProperty(ref _doorTitle, value);
            }
        }

        public LockerOpenPageViewModel()
        {
            // Shows an alert with a single cancel button, and the returned task completes when the
            // user dismisses it.
            LockerBankInfoCommand = CommandFactory.Create(() => Application.Current.MainPage.DisplayAlert
            (
                Resources.OtherLockerBank_InfoPopup_Title,
                Resources.OtherLockerBank_InfoPopup_Text,
                Resources.OtherLockerBank_InfoCancelButton_Text
            ));

            // The lambda reads PickUpMyDeliveryManager only when the command executes, so it uses
            // whichever manager Init assigned last.
            OpenNextLockerCommand = CommandFactory.Create(() => PickUpMyDeliveryManager.OpeningCompleteAsync(true));
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Built from the manager base.Init took from the tuple, the one assigned again below.
            VerifyCommand = CommandFactory.Create(PickUpMyDeliveryManager.VerifyAsync);

            // A null initData, or one of any other type, fails this test and takes the else
            // branch.
            if (initData is Tuple<SiteDoorLockOpenResult, IPickUpMyDeliveryManager>)
            {
                var initDataTuple = initData as Tuple<SiteDoorLockOpenResult, IPickUpMyDeliveryManager>;
                var siteDoorLockOpenResult = initDataTuple.Item1;

                // Commands that read the property when they execute will see this manager.
                // VerifyCommand's delegate was created from a method group above, so it stays
                // bound to the instance the property held at that moment.
                PickUpMyDeliveryManager = initDataTuple.Item2;
                // Fills the localized locker bank caption, using the site's external id as the
                // format argument.
                LockerBankTitle = String.Format
                (
                    Resources.Reopen_LockerBank,
                    siteDoorLockOpenResult.SiteExternalId
                );
                // Fills the localized door caption, using the opened door's number as the format
                // argument.
                DoorTitle = String.Format
                (
                    Resources.Reopen_DoorOpen,
                    siteDoorLockOpenResult.DoorNumber
                );
            }
            else
            {
                // Without the tuple there is no door to describe, so the user is notified and
                // returned to the home page.
                App.DoNotifyUser(Resources.Error_Door_Number);
                App.ShowHomePage();
            }
        }
    }
}
