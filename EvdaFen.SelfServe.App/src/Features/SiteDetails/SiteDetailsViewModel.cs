/*
 * Drives the page that shows one site's details. Init takes an int site id, picks the page title
 * by comparing that id with the user's own site, and starts LoadSiteDetails. LoadSiteDetails
 * fetches the site, reading in offline mode when there is no connectivity. If the site arrives it
 * sets the page flags, asks whether the user may open lockers, and then on the main thread runs
 * SetupMessage, SetupMenu and TrackSiteDetails in that order. SetupMessage comes first because
 * SetupMenu builds the menu from the door-access flag that SetupMessage sets; if the fetch fails,
 * only the error flags and an OkCommand that pops the page are set.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.Core;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.ObjectModel;
using EvdaFen.SelfServe.App.Common;

namespace EvdaFen.SelfServe.App.Features.SiteDetails
{
    #region Class: SiteDetailsViewModel

    /// <summary>
    /// Holds the state the site details page binds to; the commands behind the menu stay null until
    /// a site has loaded.
    /// </summary>
    public class SiteDetailsViewModel : SecureViewModelBase
    {
        #region Attribute and Property members

        /// <summary>
        /// The text of the site options list's footer: a single space, so the footer keeps its
        /// height with nothing to show.
        /// </summary>
        public const string Space = " ";

        private readonly IEntityService<Site> _siteEntityService;
        private readonly ILaunchTheMap _launchTheMap;
        private readonly IAppLockerKeyService _appLockerKeyService;
        private readonly IPageBuilder _pageBuilder;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly ISiteDetailsMenuOptionFactory _siteDetailsMenuOptionFactory;
        private readonly Common.Core.IApplicationFastCache _applicationFastCache;
        private readonly IDynamicAccessConfigurationService _dynamicAccessConfigurationService;
        private readonly IMainThreadService _mainThreadService;
        private readonly INavigationService _navigationService;
        private readonly Common.Services.IConnectivityService _connectivityService;

        /// <summary>
        /// Page state flags; a successful load leaves SiteDetailsLoadedOk true and ErrorEncountered
        /// false, and a failed load leaves the reverse.
        /// </summary>
        private bool _siteDetailsLoadedOk;
        private bool _errorEncountered;
        private bool _isProcessing;
        private string _infoMessage;
        private bool _displayAppBoxMessages;
        /// <summary>
        /// Written only by the message setup and read by SetupMenu, which passes it to the menu
        /// factory; it stays false unless keys for this site are found.
        /// </summary>
        private bool _userHasAccessToAtLeastOneAppBoxDoor;
        /// <summary>
        /// Set in LoadSiteDetails before the main-thread block runs, so SetupMessage reads the
        /// fetched value.
        /// </summary>
        private bool _userIsAppBoxEnabled;
        private MenuOption[] _menuOptions;
        private MenuOption _selectedMenuOption;
        private Site _site;
        /// <summary>
        /// Log prefix, giving for example "[SiteDetailsViewModel]".
        /// </summary>
        private static string ClassName { get => $"[{nameof(SiteDetailsViewModel)}]"; }

        public bool SiteDetailsLoadedOk
        {
            get => _siteDetailsLoadedOk;
            set => SetProperty(ref _siteDetailsLoadedOk, value);
        }


        public bool ErrorEncountered
        {
            get => _errorEncountered;
            set => SetProperty(ref _errorEncountered, value);
        }

        public bool IsProcessing
        {
            get => _isProcessing;
            set => SetProperty(ref _isProcessing, value);
        }


        public string InfoMessage
        {
            get => _infoMessage;
            set => SetProperty(ref _infoMessage, value);
        }

        public bool DisplayAppBoxMessages
        {
            get => _displayAppBoxMessages;
            set => SetProperty(ref _displayAppBoxMessages, value);
        }

        public bool UserHasAccessToAtLeastOneAppBoxDoor
        {
            get => _userHasAccessToAtLeastOneAppBoxDoor;
            set => SetProperty(ref _userHasAccessToAtLeastOneAppBoxDoor, value);
        }

        public MenuOption[] MenuOptions
        {
            get => _menuOptions;
            set => SetProperty(ref _menuOptions, value);
        }

        public MenuOption SelectedMenuOption
        {
            get => _selectedMenuOption;
            set => SetProperty(ref _selectedMenuOption, value);
        }

        public Site Site
        {
            get => _site;
            set => SetProperty(ref _site, value);
        }

        /// <summary>
        /// Assigned only on the failed-load path, so it is null after a successful load.
        /// </summary>
        private ICommand _okCommand;

        public ICommand OkCommand
        {
            get => _okCommand;
            set => SetProperty(ref _okCommand, value);
        }
        /// <summary>
        /// These three commands are created in SetupMenu and stay null until a site has loaded.
        /// </summary>
        public ICommand SiteSearchCommand { get; set; }
        public ICommand ViewMapCommand { get; set; }
        public ICommand LockerDoorsCommand { get; set; }
        public ICommand MenuItemSelectedCommand { get; set; }

        private string _pageTitle = string.Empty;

        #endregion

        #region --- Constructor ---

        public SiteDetailsViewModel
        (
            IEntityService<Site> siteEntityService,
            ILaunchTheMap launchTheMap,
            IAppLockerKeyService appLockerKeyService,
            IPageBuilder pageBuilder,
            IAnalyticsAdapter analyticsAdapter,
            ISiteDetailsMenuOptionFactory siteDetailsMenuOptionFactory,
            Common.Core.IApplicationFastCache applicationFastCache,
            IDynamicAccessConfigurationService dynamicAccessConfigurationService,
            IMainThreadService mainThreadService,
            INavigationService navigationService,
            Common.Services.IConnectivityService connectivityService
        )
        {
            _siteEntityService = siteEntityService;
            _launchTheMap = launchTheMap;
            _appLockerKeyService = appLockerKeyService;
            _pageBuilder = pageBuilder;
            _analyticsAdapter = analyticsAdapter;
            _siteDetailsMenuOptionFactory = siteDetailsMenuOptionFactory;
            _applicationFastCache = applicationFastCache;
            _dynamicAccessConfigurationService = dynamicAccessConfigurationService;
            _mainThreadService = mainThreadService;
            _navigationService = navigationService;
            _connectivityService = connectivityService;

            // Starts in the processing state so the page shows loading until LoadSiteDetails
            // settles the flags.
            IsProcessing = true;
            SiteDetailsLoadedOk = false;

            // Created here and not in SetupMenu, so the menu list's selection binding exists
            // before any menu options do.
            MenuItemSelectedCommand = CommandFactory.Create<MenuOption>(OnMenuItemSelected);
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Any other initData leaves the view model processing, with nothing loaded.
            if (initData is int siteId)
            {
                // For example, with the user's SiteId 42, site id 42 gives SiteDetails_Title and
                // site id 17 gives Header_DeliveryLocation.
                PageTitle = siteId.Equals(Controller.UserInfo.SiteId.AsInt()) ? Resources.SiteDetails_Title : Resources.Header_DeliveryLocation;
                LoadSiteDetails(siteId);
            }
        }

        private void TrackSiteDetails(int siteId)
        {
            // Analytics errors are only logged here, so a tracking failure cannot interrupt the
            // page setup that runs before it.
            try
            {
                if (siteId == Controller.UserInfo.SiteId.AsInt())
                {
                    _analyticsAdapter.TrackDefaultSiteDetailsPageAccessed(siteId);
                    return;
                }

                _analyticsAdapter.TrackAlternativeSiteDetailsPageAccessed(siteId);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
            }
        }

        public async Task<bool> LoadSiteDetails(int value)
        {
            try
            {
                // The second argument is true when the device has no connectivity.
                Site = await _siteEntityService.GetEntity(value, !_connectivityService.IsConnected, "UserToken");
            }
            catch (Exception ex)
            {
                // Any fetch error becomes a null Site, which sends the flow into the error branch
                // below.
                Logger.LogError(ex.Message);
                Site = null;
            }

            if (Site != null)
            {
                IsProcessing = false;
                SiteDetailsLoadedOk = true;
                ErrorEncountered = false;

                _userIsAppBoxEnabled = await _appLockerKeyService.FieldPersonIsEnabledToOpenLockers();
                // SetupMessage is awaited before SetupMenu so that the door-access flag is final
                // when the menu is built.
                _mainThreadService.RunOnMainThread(async () =>
                {
                    await SetupMessage();
                    SetupMenu();
                    TrackSiteDetails(value);
                });
            }
            else
            {
                IsProcessing = false;
                SiteDetailsLoadedOk = false;
                ErrorEncountered = true;
                // Gives the error view a way to leave the page by popping navigation.
                OkCommand = CommandFactory.Create(_navigationService.PopAsync);
            }

            // Returns true on both branches; the outcome is carried by SiteDetailsLoadedOk and
            // ErrorEncountered.
            return true;
        }

        /// <summary>
        /// Shows the locker messages only when the site has a locker identifier, the user is not
        /// dynamic and the user may open lockers. An early return leaves the door-access flag
        /// unchanged and hides the messages.
        /// </summary>
        private async Task SetupMessage()
        {
            DisplayAppBoxMessages = false;

            if (_site.HasAppLockerIdentifier is false)
            {
                return;
            }

            if (_dynamicAccessConfigurationService.UserIsDynamic())
            {
                return;
            }

            if (!_userIsAppBoxEnabled)
            {
                return;
            }

            DisplayAppBoxMessages = true;

            // User not provisioned, or field company not provisioned: door access is set to false
            // and an explanatory message is shown. Only when both are provisioned are the user's
            // keys loaded.
            if (Controller.UserInfo.HasBeenProvisioned())
            {
                if (Controller.FieldCompanyConfiguration.HasBeenProvisioned() is false)
                {
                    UserHasAccessToAtLeastOneAppBoxDoor = false;
                    InfoMessage = Resources.SiteDetails_FieldCompanyNotProvisioned;
                }
                else
                {
                    await SetMessageBasedOnWhetherUserHasKeysAtThisLocation();
                }
            }
            else
            {
                UserHasAccessToAtLeastOneAppBoxDoor = false;
                InfoMessage = Resources.SiteDetails_AppBoxInfoUserNotProvisioned;
            }
        }

        private async Task SetMessageBasedOnWhetherUserHasKeysAtThisLocation()
        {
            SelfServe.Core.AppLocker.AppLockerUserKeys appLockerKeys;
            // Any failure while loading keys is treated the same as having no keys, so it shows
            // the no-doors message.
            try
            {
                appLockerKeys = await _appLockerKeyService.LoadKeysForFieldPerson(Controller.UserInfo.FieldPersonId());
            }
            catch
            {
                appLockerKeys = null;
            }

            // In the null case UserHasAccessToAtLeastOneAppBoxDoor is not written and keeps its
            // earlier value.
            if (appLockerKeys == null)
            {
                InfoMessage = Resources.SiteDetails_AppBoxInfoNoDoorsAvailable;
            }

            if (appLockerKeys != null)
            {
                // Keeps only the keys for this site; for example, keys at sites 5, 5 and 9 with
                // Site.Id 5 leave 2 keys, and the message is formatted with 2.
                var keysForThisLocation = appLockerKeys.AppLockerKeys.Where(x => x.SiteId == Site.Id).ToList();

                UserHasAccessToAtLeastOneAppBoxDoor = keysForThisLocation.Any();

                InfoMessage = UserHasAccessToAtLeastOneAppBoxDoor
                    ? string.Format(Resources.SiteDetails_AppBoxInfoDoorsAvailable, keysForThisLocation.Count)
                    : Resources.SiteDetails_AppBoxInfoNoDoorsAvailable;
            }
        }

        /// <summary>
        /// Builds the three navigation commands and then asks the factory for options that depend
        /// on door access. Each command is attached to its option by name, so a factory result
        /// without one of these names simply leaves that command unused.
        /// </summary>
        private void SetupMenu()
        {
            // Gives for example "[SiteDetailsViewModel].[SetupMenu]" in the debug log.
            var methodId = ClassName + ".[SetupMenu]";
            Logger.LogDebug(methodId + " Entered method");

            SiteSearchCommand = CommandFactory.Create(() =>
            {
                Logger.LogDebug(methodId + " SiteSearchCommand invoked");
                // Pushes the site lookup page returned by the page builder; the push is not
                // awaited.
                _navigationService.PushAsync(_pageBuilder.SiteLookup());
            });
            
            ViewMapCommand = CommandFactory.Create(() =>
            {
                Logger.LogDebug(methodId + " ViewMapCommand invoked");
                ViewMap();
            });
            
            LockerDoorsCommand = CommandFactory.Create(() =>
            {
                Logger.LogDebug(methodId + " LockerDoorsCommand invoked");
                // Pushes the locker door opening page returned by the page builder.
                _navigationService.PushAsync(_pageBuilder.AppLockerDoorOpening());
            });

            MenuOptions = _siteDetailsMenuOptionFactory.BuildSiteDetailsMenuOptions(UserHasAccessToAtLeastOneAppBoxDoor)
                .SetCommand(MenuOptionName.SiteSearchOption, SiteSearchCommand)
                .SetCommand(MenuOptionName.SiteDetailsMap, ViewMapCommand)
                .SetCommand(MenuOptionName.OpenLockerWithMyPhone, LockerDoorsCommand);
        }

        /// <summary>
        /// A missing address, or a missing latitude or longitude, shows a popup and returns before
        /// analytics or the map launch. Tracking happens only when coordinates exist.
        /// </summary>
        private void ViewMap()
        {
            if (Site.Address == null)
            {
                Controller.DisplayPopUpMessage("No address");
                return;
            }

            if (Site.Address?.Latitude == null || Site.Address?.Longitude == null)
            {
                Controller.DisplayPopUpMessage("Incorrect coordinates");
                return;
            }

            _analyticsAdapter.TrackSiteLocationMapLaunched(Site.Id, Site.Name);

            // The Value reads are reached only after the null checks above, which exclude null
            // coordinates.
            _launchTheMap.Launch(Site.Address.Latitude.Value, Site.Address.Longitude.Value, Site.Name);
        }

        /// <summary>
        /// A null option is ignored, so a cleared selection runs nothing.
        /// </summary>
        private void OnMenuItemSelected(MenuOption selectedMenuOption)
        {
            if (selectedMenuOption is null)
            {
                return;
            }

            // Clears the bound selection before running the option's command, so the option does
            // not stay selected after the tap.
            SelectedMenuOption = null;
            selectedMenuOption.Command.Execute(null);
        }

        #endregion
    }

    #endregion
}
