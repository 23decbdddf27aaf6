/*
 * Runs the home screen menu by linking menu options to commands that push pages, start workflows
 * or sign the user out. The constructor creates every command once, through SetupView. Each time
 * the page appears, OnAppearing rebuilds the options from the factory and attaches those commands
 * to them. It replaces the bound collection only when the new options differ, then starts a
 * refresh of the latest-delivery entry without awaiting it. Taps on the list reach
 * PerformMenuOption through MenuOptionsItemSelectedCommand, which clears the selection and then
 * runs the chosen option's command.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.PlatformInterfaces;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using static EvdaFen.SelfServe.App.Common.StringExtensions;

namespace EvdaFen.SelfServe.App.Features.Home
{
    public class HomePageViewModel : SecureViewModelBase
    {
        private readonly IAppConfiguration _appConfiguration;
        private readonly IHomeMenuOptionFactory _homeMenuOptionFactory;
        private readonly IDeliveryInfoService _latestDeliveryService;
        private readonly IPageBuilder _pageBuilder;
        private readonly IAppVersionProvider _appVersionProvider;
        private readonly INavigationService _navigationService;
        private readonly IAppModeService _appModeService;

        /// <summary>
        /// Bound to the list's selected item; PerformMenuOption sets it back to null after reading
        /// its command, so the selection does not stay set once the action starts.
        /// </summary>
        private MenuOption _selectedMenuOption;
        private ICommand _menuOptionsItemSelectedCommand;

        private ICommand _latestDeliveriesCommand;
        private ICommand _myDeliveryLocationCommand;
        private ICommand _openLockerWithMyPhoneCommand;
        private ICommand _pickUpMyDeliveryCommand;
        private ICommand _dropOffMyReturnCommand;
        private ICommand _orderReturnLabelsCommand;
        private ICommand _verifyCollectionsCommand;
        private ICommand _verifyReturnsCommand;
        private ICommand _userProfileCommand;
        private ICommand _helpCommand;
        private ICommand _signOutCommand;
        private ICommand _testCardCommand;
        private ICommand _useCollectionCodeCommand;

        public ObservableRangeCollection<MenuOption> MenuOptions { get; }

        public MenuOption SelectedMenuOption
        {
            get => _selectedMenuOption;
            set => SetProperty(ref _selectedMenuOption, value);
        }

        /// <summary>
        /// Recomputed on every read. In production mode it reads "Version : " plus the version; in
        /// any other mode the environment name replaces "Version". For example, environment "Test"
        /// with version "2.1" gives "Test : 2.1".
        /// </summary>
        public string VersionText => _appModeService.GetMode() == AppMode.Production ? $"Version : {_appVersionProvider.Version}" : $"{_appConfiguration.Environment} : {_appVersionProvider.Version}";

        public ICommand MenuOptionsItemSelectedCommand
        {
            get => _menuOptionsItemSelectedCommand;
            set => SetProperty(ref _menuOptionsItemSelectedCommand, value);
        }

        public ICommand LatestDeliveriesCommand
        {
            get => _latestDeliveriesCommand;
            set => SetProperty(ref _latestDeliveriesCommand, value);
        }

        public ICommand MyDeliveryLocationCommand
        {
            get => _myDeliveryLocationCommand;
            set => SetProperty(ref _myDeliveryLocationCommand, value);
        }

        public ICommand OpenLockerWithMyPhoneCommand
        {
            get => _openLockerWithMyPhoneCommand;
            set => SetProperty(ref _openLockerWithMyPhoneCommand, value);
        }

        public ICommand PickUpMyDeliveryCommand
        {
            get => _pickUpMyDeliveryCommand;
            set => SetProperty(ref _pickUpMyDeliveryCommand, value);
        }

        public ICommand DropOffMyReturnCommand
        {
            get => _dropOffMyReturnCommand;
            set => SetProperty(ref _dropOffMyReturnCommand, value);
        }

        public ICommand OrderReturnLabelsCommand
        {
            get => _orderReturnLabelsCommand;
            set => SetProperty(ref _orderReturnLabelsCommand, value);
        }

        public ICommand VerifyCollectionsCommand
        {
            get => _verifyCollectionsCommand;
            set => SetProperty(ref _verifyCollectionsCommand, value);
        }

        public ICommand VerifyReturnsCommand
        {
            get => _verifyReturnsCommand;
            set => SetProperty(ref _verifyReturnsCommand, value);
        }

        public ICommand UserProfileCommand
        {
            get => _userProfileCommand;
            set => SetProperty(ref _userProfileCommand, value);
        }

        public ICommand HelpCommand
        {
            get => _helpCommand;
            set => SetProperty(ref _helpCommand, value);
        }

        public ICommand SignOutCommand
        {
            get => _signOutCommand;
            set => SetProperty(ref _signOutCommand, value);
        }

        public ICommand TestCardCommand
        {
            get => _testCardCommand;
            set => SetProperty(ref _testCardCommand, value);
        }

        /// <summary>
        /// Stores the services, creates the empty option collection and the selection command, then
        /// builds all the feature commands. MenuOptions stays empty until OnAppearing fills it.
        /// </summary>
        public HomePageViewModel(
            IAppConfiguration appConfiguration,
            IHomeMenuOptionFactory homeMenuOptionFactory,
            IDeliveryInfoService latestDeliveryService,
            IPageBuilder pageBuilder,
            IAppVersionProvider appVersionProvider,
            INavigationService navigationService,
            IAppModeService appModeService)
        {
            _appConfiguration = appConfiguration;
            _homeMenuOptionFactory = homeMenuOptionFactory;
            _latestDeliveryService = latestDeliveryService;
            _pageBuilder = pageBuilder;
            _appVersionProvider = appVersionProvider;
            _navigationService = navigationService;
            _appModeService = appModeService;

            MenuOptions = new ObservableRangeCollection<MenuOption>();
            MenuOptionsItemSelectedCommand = CommandFactory.Create(PerformMenuOption);

            SetupView();
        }

        /// <summary>
        /// Updates the Detail and MenuState of the existing ViewLatestDeliveries option in place.
        /// It does not rebuild the menu.
        /// </summary>
        private async Task UpdateLatestDeliverySummary()
        {
            // Single needs exactly one option with this name in MenuOptions, and it runs outside
            // the try, so it must come after OnAppearing has filled the collection.
            var opt = MenuOptions.Single(x => x.MenuOptionName == MenuOptionName.ViewLatestDeliveries);

            try
            {
                var latestDelivery = await _latestDeliveryService.GetLatestDeliveryAsync();
                if (latestDelivery != null)
                {
                    // The "f" format gives the full date with a short time in the current culture.
                    opt.Detail = string.Format("{0:f}", latestDelivery.Date);
                    // A delivery that did not complete shows the date but in Alert state.
                    opt.MenuState = latestDelivery.DeliveredSucessfully ? MenuState.Normal : MenuState.Alert;
                }
                else
                {
                    // A null result is shown the same way as a failed lookup: the no-data text in
                    // Alert state.
                    opt.Detail = Resources.Latest_DeliveryNoData;
                    opt.MenuState = MenuState.Alert;
                }
            }
            catch
            {
                // Any exception from the delivery service is swallowed here, so a failed lookup
                // only marks the option instead of breaking the page.
                opt.Detail = Resources.Latest_DeliveryNoData;
                opt.MenuState = MenuState.Alert;
            }
        }

        /// <summary>
        /// Runs once, from the constructor. Most commands push a page from the page builder; the
        /// pickup and return commands instead resolve a manager from the container each time they
        /// run.
        /// </summary>
        private void SetupView()
        {
            PageTitle = Resources.ApplicationTitle;

            LatestDeliveriesCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.Deliveries()));
            // The site id is read from Controller.UserInfo when the command runs, not when it is
            // built, and .Value needs AsInt to return a number.
            MyDeliveryLocationCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.SiteDetails(Controller.UserInfo.SiteId.AsInt().Value)));
            OpenLockerWithMyPhoneCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.AppLockerDoorOpening()));
            // The collection manager is resolved on every execution, not held as a field.
            PickUpMyDeliveryCommand = CommandFactory.Create(() => App.Container.Resolve<ICollectionManager>().StartPickupMyDelivery());
            DropOffMyReturnCommand = CommandFactory.Create(() =>
            {
                var dynamicReturns = App.Container.Resolve<IDynamicReturnsManager>();
                // DemoMode is set to false on every run, before Start is called on the resolved
                // manager.
                dynamicReturns.DemoMode = false;
                dynamicReturns.Start();
            });
            OrderReturnLabelsCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.ReturnLabels()));
            VerifyCollectionsCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.VerifyCollections()));
            VerifyReturnsCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.Returns()));
            UserProfileCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.UserProfile()));
            HelpCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.HelpSupportMenu()));
            // Signs out with the Manual sign-out type.
            SignOutCommand = CommandFactory.Create(() => Controller.SignOut(SignOutType.Manual));
            TestCardCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.TestCard()));
        }

        /// <summary>
        /// Does nothing when there is no selection. It reads the option's command before clearing
        /// SelectedMenuOption because the reference is lost once the property is null, then runs
        /// the command with a null parameter.
        /// </summary>
        private void PerformMenuOption()
        {
            if (SelectedMenuOption != null)
            {
                var command = SelectedMenuOption.Command;
                SelectedMenuOption = null;
                command.Execute(null);
            }
        }

        /// <summary>
        /// Runs on every appearance, so the options and the delivery summary are refreshed each
        /// time the page is shown.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Each SetCommand call links a menu option name to one of the commands built in
            // SetupView, so the factory decides which options exist and this class decides what
            // they do.
            var array = _homeMenuOptionFactory.BuildOptions()
                .SetCommand(MenuOptionName.ViewLatestDeliveries, LatestDeliveriesCommand)
                .SetCommand(MenuOptionName.DefaultDeliveryLocation, MyDeliveryLocationCommand)
                .SetCommand(MenuOptionName.OpenLockerWithMyPhone, OpenLockerWithMyPhoneCommand)
                .SetCommand(MenuOptionName.PickUpMyDelivery, PickUpMyDeliveryCommand)
                .SetCommand(MenuOptionName.DropOffMyReturn, DropOffMyReturnCommand)
                .SetCommand(MenuOptionName.OrderReturnLabels, OrderReturnLabelsCommand)
                .SetCommand(MenuOptionName.VerifyCollections, VerifyCollectionsCommand)
                .SetCommand(MenuOptionName.VerifyReturns, VerifyReturnsCommand)
                .SetCommand(MenuOptionName.UserProfile, UserProfileCommand)
                .SetCommand(MenuOptionName.Help, HelpCommand)
                .SetCommand(MenuOptionName.SignOut, SignOutCommand)
                .SetCommand(MenuOptionName.TestCard, TestCardCommand);

            // SequenceEqual compares with MenuOption's equality. When the new options match, the
            // existing collection and its option objects are kept, and the list is not reset.
            if (!MenuOptions.SequenceEqual(array))
            {
                MenuOptions.ReplaceRange(array);
            }

            // Not awaited, so the summary is filled in after OnAppearing returns. It must follow
            // the replacement above because it finds its option in the current MenuOptions.
            UpdateLatestDeliverySummary();
        }
    }
}
