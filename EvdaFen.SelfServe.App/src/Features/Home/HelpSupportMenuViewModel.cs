/*
 * Backs the help and support menu page. Each time the page appears, it asks the factory for
 * options, attaches the help and reopen-lockers commands to them by name, and replaces the bound
 * collection only when the items differ. Selecting an item runs PerformMenuOption, which clears
 * the selection and then executes that option's command. The help command publishes a
 * HelpSupportInitialise message through the messaging center. The reopen-lockers command resolves
 * a reopen locker manager from the app container and starts it.
 */
using Autofac;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Resources = EvdaFen.SelfServe.App.Resources;

namespace EvdaFen.SelfServe.App.Features.Home
{
    public class HelpSupportMenuViewModel : SecureViewModelBase
    {
        private static string ClassName => $"[{nameof(HelpSupportMenuViewModel)}]";
        private readonly IHelpSupportMenuOptionFactory _helpSupportMenuOptionFactory;
        private readonly IMessagingCenter _messagingCenter;
        private MenuOption _selectedMenuOption;
        private ICommand _menuOptionsItemSelectedCommand;
        private ICommand _helpCommand;
        private ICommand _reopenLockersCommand;

        public ObservableRangeCollection<MenuOption> MenuOptions { get; }

        public MenuOption SelectedMenuOption
        {
            get => _selectedMenuOption;
            set => SetProperty(ref _selectedMenuOption, value);
        }        
        
        public ICommand MenuOptionsItemSelectedCommand
        {
            get => _menuOptionsItemSelectedCommand;
            set => SetProperty(ref _menuOptionsItemSelectedCommand, value);
        }
        
        public ICommand HelpCommand
        {
            get => _helpCommand;
            set => SetProperty(ref _helpCommand, value);
        } 
        
        public ICommand ReopenLockersCommand
        {
            get => _reopenLockersCommand;
            set => SetProperty(ref _reopenLockersCommand, value);
        }
                        
        public HelpSupportMenuViewModel(IHelpSupportMenuOptionFactory helpSupportMenuOptionFactory, 
                                              IMessagingCenter messagingCenter)
        {
            _helpSupportMenuOptionFactory = helpSupportMenuOptionFactory;
            _messagingCenter = messagingCenter;
            MenuOptions = new ObservableRangeCollection<MenuOption>();
            MenuOptionsItemSelectedCommand = CommandFactory.Create(PerformMenuOption);
            // OnAppearing reads HelpCommand and ReopenLockersCommand, and they are assigned only
            // here, so this must run in the constructor before the page can appear.
            SetupView();
        }
        
        private void SetupView()
        {
            // Captured by the help command's closure as its log prefix, giving
            // "[HelpSupportMenuViewModel].[SetupView]".
            var methodId = ClassName + $".[{nameof(SetupView)}]";
            PageTitle = Resources.Help_Title;
            ReopenLockersCommand = new AsyncCommand(async () =>
            {
                // Resolved from the container each time the command runs rather than injected
                // through the constructor.
                var reopenLockerManager = App.Container.Resolve<IReopenLockerManager>();
                await reopenLockerManager.StartAsync();
            });
            HelpCommand = CommandFactory.Create(() =>
            {
                var helpSupportInitialiseMessage = new Common.Messages.HelpSupportInitialise();
                Logger.LogDebug($"{methodId} Sending {nameof(Common.Messages.HelpSupportInitialise)} ({helpSupportInitialiseMessage.Guid}) " +
                                 "message to be handled...");
                _messagingCenter.Send(helpSupportInitialiseMessage, nameof(Common.Messages.HelpSupportInitialise));
            });
        }
        
        private void PerformMenuOption()
        {
            if (SelectedMenuOption != null)
            {
                ICommand command = SelectedMenuOption.Command;
                // The command is copied out before the selection is cleared, so it still runs even
                // though the property is now null, and the same item can be selected again.
                SelectedMenuOption = null;
                command.Execute(null);
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            var menuOptionItems = _helpSupportMenuOptionFactory.BuildOptions()
                .SetCommand(MenuOptionName.OnlineHelpAndSupport, HelpCommand)
                .SetCommand(MenuOptionName.ReopenLockers, ReopenLockersCommand);
            
            // Comparing first avoids resetting the list and raising its change notifications when
            // BuildOptions yields the same items as on the last appearance; SequenceEqual uses
            // MenuOption's default equality comparer.
            if (!MenuOptions.SequenceEqual(menuOptionItems))
            {
                MenuOptions.ReplaceRange(menuOptionItems);   
            }
        }
    }
}
