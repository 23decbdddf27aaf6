/*
 * Runs the screen shown while a locker is being reopened and lets the user stop it. The view model
 * asks the reopen manager to stop opening when the user taps the stop command or when a Sleep
 * message arrives. A private flag gates the stop command so the button can start only one stop.
 */
using System;
using Xamarin.CommunityToolkit.ObjectModel;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LockerReopenPage : Pages.ReopenContentPage<LockerReopenPageViewModel>
	{
		public LockerReopenPage(IReopenLockerManager reopenLockerManager)
			: base(reopenLockerManager)
		{
			InitializeComponent();
		}
	}

	public class LockerReopenPageViewModel : ReopenViewModelBase
	{
		private bool _canStopOpening;
		private AsyncCommand _stopOpeningCommand;

		private static string ClassName
		{
			get { return "[LockerReopenPageViewModel]"; }
		}

		#region Propertiies

		private bool CanStopOpening
		{
			get
			{
				return _canStopOpening;
			}
			set
			{
				if (_canStopOpening != value)
				{
					_canStopOpening = value;
					// Raising CanExecuteChanged only when the value actually changes lets bound
					// buttons refresh their enabled state.
					StopOpeningCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public AsyncCommand StopOpeningCommand
		{
			get
			{
				return _stopOpeningCommand;
			}

			set
			{
				SetProperty(ref _stopOpeningCommand, value);
			}
		}

		#endregion

		public LockerReopenPageViewModel(IMessagingCenter messagingCenter)
		{
			#region Message Handlers
			{
				var methodId = ClassName + ".[ReopeningLockerPageViewModel ctor]";
				messagingCenter.Subscribe<Sleep>(this, "Sleep", (message) =>
				{
					// Unsubscribing first makes this handler run at most once for this view model.
					messagingCenter.Unsubscribe<Sleep>(this, "Sleep");
					Logger.LogDebug(string.Format("{0} Subscription for [{1}] invoked for message id {2}.", methodId, "Sleep", message.Guid));

					// The stop task is not awaited, so the handler returns before stopping
					// finishes.
					ReopenLockerManager.StopOpeningAsync();
				});
			}
			#endregion

			PageHeaderIcon = PageHeaderControl.Icons.SearchBlue;
			PageHeaderText = Resources.Reopen_ReopeningLocker;

			StopOpeningCommand = new AsyncCommand(StopOpening, () => CanStopOpening);
			// The command must already exist before this flag is set, because the setter calls
			// RaiseCanExecuteChanged on it.
			CanStopOpening = true;
		}

		private async Task StopOpening()
		{
			// The flag is cleared before awaiting, so the command is disabled and a repeated tap
			// cannot start a second stop while the first is still running.
			CanStopOpening = false;
			await ReopenLockerManager.StopOpeningAsync();
		}
	}
}
