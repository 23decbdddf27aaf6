/*
 * Holds what the pickup result pages share: the pickup title, a bindable header icon and text that
 * subclasses set, and cancel and search-again commands that call a pickup manager. The manager
 * only arrives in Init from the navigation data, so these commands rely on Init having run first.
 */
using System;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
	public class PickUpMyDeliveryViewModelBase : SecureViewModelBase
	{
		protected IPickUpMyDeliveryManager PickUpMyDeliveryManager;
		private PageHeaderControl.Icons _pageHeaderIcon;
		private string _pageHeaderText;
		private ICommand _searchAgainCommand;

		public PickUpMyDeliveryViewModelBase()
		{
			PageTitle = Resources.PickUpMyDelivery_Title;
			// The lambda reads the field only when it runs, so it can be created before Init
			// assigns the manager.
			CancelCommand = CommandFactory.Create(() =>
			{
				PickUpMyDeliveryManager.Cancel();
			});
		}

		public PageHeaderControl.Icons PageHeaderIcon
		{
			get { return _pageHeaderIcon; }
			set { SetProperty(ref _pageHeaderIcon, value); }
		}

		public string PageHeaderText
		{
			get { return _pageHeaderText; }
			set { SetProperty(ref _pageHeaderText, value); }
		}

		public ICommand SearchAgainCommand
		{
			get { return _searchAgainCommand; }
			set { SetProperty(ref _searchAgainCommand, value); }
		}


		public override void Init(object initData)
		{
			base.Init(initData);

			// The manager comes from the navigation data: the data itself, or the second item of
			// the locker-open page's (result, manager) tuple.
			PickUpMyDeliveryManager = initData as IPickUpMyDeliveryManager
				?? (initData as Tuple<SiteDoorLockOpenResult, IPickUpMyDeliveryManager>)?.Item2;
			// The delegate binds to this manager instance, so navigation data of neither form
			// leaves the field null and fails here.
			SearchAgainCommand = new AsyncCommand(PickUpMyDeliveryManager.StartAgainAsync);
		}
	}
}
