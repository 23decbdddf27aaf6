/*
 * Shows the result of opening a locker door during reopening and lets the user choose what happens
 * next. The page hands a tuple of the door-open result and the reopen manager to its base page.
 * The view model's Init unpacks that tuple into the bank and door titles and stores the manager.
 * The three commands are built in the constructor but read ReopenLockerManager only when they run,
 * so they depend on Init having set it first.
 */
using System;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
	public partial class LockerOpenPage : ReopenContentPage<LockerOpenPageViewModel>
	{
		public LockerOpenPage(Tuple<SiteDoorLockOpenResult, Workflows.IReopenLockerManager> initData)
			: base(initData)
		{
			InitializeComponent();
		}
	}

	public class LockerOpenPageViewModel : ReopenViewModelBase
	{
		#region Backings for Commands

		private ICommand _lockerBankInfoCommand;
		private ICommand _openNextLockerCommand;
		private ICommand _finishedCommand;
		private string _lockerBankTitle;
		private string _doorTitle;
		private bool _showContinueButton;
		#endregion

		#region Pubilc Commands

		public ICommand LockerBankInfoCommand
		{
			get { return _lockerBankInfoCommand; }
			set
			{
				SetProperty(ref _lockerBankInfoCommand, value);
			}
		}

		public ICommand OpenNextLockerCommand
		{
			get { return _openNextLockerCommand; }
			set
			{
				SetProperty(ref _openNextLockerCommand, value);
			}
		}

		public ICommand FinishedCommand
		{
			get { return _finishedCommand; }
			set
			{
				SetProperty(ref _finishedCommand, value);
			}
		}
		#endregion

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

		public bool ShowContinueButton
		{
			get
			{
				return _showContinueButton;
			}
			set
			{
				SetProperty(ref _showContinueButton, value);
			}
		}
		public LockerOpenPageViewModel()
		{
			// Shows an informational alert about the locker bank; the returned task completes when
			// the user dismisses the alert.
			LockerBankInfoCommand = CommandFactory.Create(() =>
			{
				return App.Current.MainPage.DisplayAlert(Resources.OtherLockerBank_InfoPopup_Title, Resources.OtherLockerBank_InfoPopup_Text, Resources.OtherLockerBank_InfoCancelButton_Text);
			});
			// This command and FinishedCommand both end the reopening step through the manager and
			// differ only in the flag they pass: true here, false for finished.
			OpenNextLockerCommand = CommandFactory.Create(() =>
			{
				return ReopenLockerManager.ReopeningCompleteAsync(true);
			});

			FinishedCommand = CommandFactory.Create(() =>
			{
				return ReopenLockerManager.ReopeningCompleteAsync(false);
			});
		}
		public override void Init(object initData)
		{
			base.Init(initData);
			// A null argument or one of another type fails this check and takes the else branch,
			// which notifies the user and returns to the home page.
			if (initData is Tuple<SiteDoorLockOpenResult, Workflows.IReopenLockerManager>)
			{
				var tupleData = initData as Tuple<SiteDoorLockOpenResult, Workflows.IReopenLockerManager>;
				var lockerStatus = tupleData.Item1;
				ReopenLockerManager = tupleData.Item2;
				LockerBankTitle = string.Format(Resources.Reopen_LockerBank, lockerStatus.SiteExternalId);
				DoorTitle = string.Format(Resources.Reopen_DoorOpen, lockerStatus.DoorNumber);
				// The continue button appears only when the manager is set to publish the reopened
				// event.
				ShowContinueButton = ReopenLockerManager.PublishReopenedEvent;
			}
			else
			{
				App.DoNotifyUser(Resources.Error_Door_Number);
				App.ShowHomePage();
			}
		}
	}
}
