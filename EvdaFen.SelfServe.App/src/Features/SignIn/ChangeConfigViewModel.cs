/*
 * Lets the user pick an app mode and environment on a page. Both start from the values the app
 * mode service currently holds. Confirming writes them back and closes the page, while cancelling
 * closes it without saving.
 */
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.SignIn
{
    public class ChangeConfigViewModel : ViewModelBase
    {
        private readonly string ClassName = "[ChangeConfigViewModel]";
        private readonly INavigationService _navigationService;
        private readonly IAppModeService _appModeService;

        /// <summary>
        /// Derived from SelectedMode in its setter, so it tracks the mode rather than being set on
        /// its own.
        /// </summary>
        private bool _environmentsVisible;
        public bool EnvironmentsVisible
        {
            get => _environmentsVisible;
            set
            {
                SetProperty(ref _environmentsVisible, value);
            }
        }

        private ICommand _changeConfigCommand;
        public ICommand ChangeConfigCommand
        {
            get => _changeConfigCommand;
            set
            {
                SetProperty(ref _changeConfigCommand, value);
            }
        }

        private AppMode _selectedMode;
        public AppMode SelectedMode
        {
            get => _selectedMode;
            set
            {
                if (SetProperty(ref _selectedMode, value))
                {
                    // Visibility is recomputed only when the mode actually changes, so the
                    // environment picker is hidden exactly while Demo is selected.
                    EnvironmentsVisible = SelectedMode != AppMode.Demo;
                }
            }
        }

        private EnvType _selectedEnvironment;
        public EnvType SelectedEnvironment
        {
            get => _selectedEnvironment;
            set
            {
                SetProperty(ref _selectedEnvironment, value);
            }
        }

        public ChangeConfigViewModel(INavigationService navigationService, IAppModeService appModeService)
        {
            _navigationService = navigationService;
            _appModeService = appModeService;

            ChangeConfigCommand = new AsyncCommand(ChangeConfig);
            CancelCommand = new AsyncCommand(Cancel);

            // Going through the setter lets the stored mode drive EnvironmentsVisible. If the
            // stored mode equals the field's default, no change is detected and
            // EnvironmentsVisible keeps its initial false.
            SelectedMode = _appModeService.GetMode();
            SelectedEnvironment = _appModeService.GetEnvironment();
        }

        /// <summary>
        /// The mode is saved before the environment. The environment is saved even while Demo hides
        /// its picker.
        /// </summary>
        private async Task ChangeConfig()
        {
            _appModeService.SetMode(SelectedMode);

            _appModeService.SetEnvironment(SelectedEnvironment);

            await _navigationService.PopAsync();
        }

        /// <summary>
        /// Selections are dropped, because only ChangeConfig writes them to the service.
        /// </summary>
        private async Task Cancel()
        {
            await _navigationService.PopAsync();
        }
    }
}
