/*
 * Backs the page shown once delivery details are found, taking the deliveries and site from
 * OtaManager when Init runs. Init also derives the sorted door list and binds the cancel and
 * open-locker commands to OtaManager actions. Setting Site or DeliveryDoors recomputes the flags
 * the view binds to. ViewMap checks the site address before raising the map event and opening the
 * map.
 */
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Core;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.OTA
{
	public class DeliveryDetailsFoundPageViewModel : OtaViewModelBase
	{
		private static string ClassName => "[DeliveryDetailsFoundPageViewModel]";

		private ICommand _flyoutMenuCommand;
		public ICommand FlyoutMenuCommand { get => _flyoutMenuCommand; private set => SetProperty(ref _flyoutMenuCommand, value); }

		private ICommand _openLockerCommand;
		public ICommand OpenLockerCommand { get => _openLockerCommand; private set => SetProperty(ref _openLockerCommand, value); }

		private ICommand _viewMapCommand;
		public ICommand ViewMapCommand { get => _viewMapCommand; private set => SetProperty(ref _viewMapCommand, value); }

		private OtaDetails _delivery;
		public OtaDetails Delivery
		{
			get => _delivery;
			set => SetProperty(ref _delivery, value);
		}

		private Site _site;
		public Site Site
		{
			get => _site;
			set
			{
				SetProperty(ref _site, value);
				// Recomputed on every Site assignment: true if either access information or
				// location description is non-empty, and false for a null Site.
				HasAdditionalInformation = !string.IsNullOrEmpty(_site?.AccessInformation) || !string.IsNullOrEmpty(_site?.LocationDescription);
			}
		}

		private List<int> _deliveryDoors;
		public List<int> DeliveryDoors
		{
			get => _deliveryDoors;
			set
			{
				SetProperty(ref _deliveryDoors, value);
				// A null list leaves HasDeliveryDoors at its previous value, while an empty list
				// sets it to false.
				if (_deliveryDoors != null)
				{
					HasDeliveryDoors = DeliveryDoors.Any();
				}
			}
		}

        private bool _hasAdditionalInformation;
        public bool HasAdditionalInformation { get => _hasAdditionalInformation; set => SetProperty(ref _hasAdditionalInformation, value); }

		private bool _hasDeliveryDoors;
		public bool HasDeliveryDoors { get => _hasDeliveryDoors; set => SetProperty(ref _hasDeliveryDoors, value); }

		private readonly INavigationService _navigationService;
		private readonly ILaunchTheMap _launchTheMap;

		public DeliveryDetailsFoundPageViewModel(INavigationService navigationService, ILaunchTheMap launchTheMap)
		{
			_navigationService = navigationService;
			_launchTheMap = launchTheMap;
			PageTitle = Resources.OTA_DeliveryDetails;
			// Only the flyout and map commands are built here; CancelCommand and OpenLockerCommand
			// are assigned in Init, so OpenLockerCommand stays null until Init runs.
			FlyoutMenuCommand = CommandFactory.Create(() => _navigationService.ToggleFlyoutState(true));
			ViewMapCommand = CommandFactory.Create(ViewMap);
		}

		public override void Init(object initData)
		{
			base.Init(initData);

			Delivery = OtaManager.Deliveries;
			Site = OtaManager.Site;
			// Door numbers for this site only: items without a door or belonging to another site
			// are dropped, and a door holding several items is listed once, ascending. Site.Id is
			// read with a null check, so a null Site does not throw here.
			DeliveryDoors = Delivery?.Items?.Where(di => di.DoorNumber != null && di.SiteId == Site?.Id).Select(di => (int)di.DoorNumber).Distinct().OrderBy(dn => dn).ToList();
			// Both commands are rebuilt on every Init call.
			CancelCommand = CommandFactory.Create(OtaManager.StartAgain);
			OpenLockerCommand = CommandFactory.Create(OtaManager.StartOpeningLockers);
		}

		private void ViewMap()
		{
			// For example, a site with an address but no longitude shows "Incorrect coordinates"
			// and never reaches the map launch.
			if (Site?.Address == null)
			{
				Controller.DisplayPopUpMessage("No address");
				return;
			}
			if (Site.Address?.Latitude == null || Site.Address?.Longitude == null)
			{
				Controller.DisplayPopUpMessage("Incorrect coordinates");
				return;
			}
			// The event is raised only after both coordinates passed the null checks, so the
			// double casts below never meet a null value.
			OtaManager.RaiseViewOnMapEvent();
			_launchTheMap.Launch((double)Site.Address.Latitude, (double)Site.Address.Longitude, Site.Name);
		}
	}
}
