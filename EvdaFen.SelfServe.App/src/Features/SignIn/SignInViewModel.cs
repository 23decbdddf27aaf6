using System;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.PlatformInterfaces;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.OTA;
using EvdaFen.SelfServe.App.XamarinEssentials;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.SignIn
{
    /// <summary>
    /// View model of both sign-in pages: the user name and password, signing in, the password
    /// reset link, one-time access with a collection code and, outside production, the test card.
    /// A successful sign-in starts the config retrieval, whose result moves the app on.
    /// </summary>
    public class SignInViewModel : ViewModelBase
    {
        private readonly ISignInService _signInService;
        private readonly IOtaManager _otaManager;
        private readonly INavigationService _navigationService;
        private readonly IPageBuilder _pageBuilder;
        private readonly IAppModeService _appModeService;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IAppVersionProvider _appVersionProvider;
        private readonly IXamarinLauncher _launcher;
        private readonly IAnalyticsAdapter _analyticsAdapter;

        private string _username;
        private string _password;
        private string _signInResultText;
        private string _signInResultTextOta;
        private bool _signInEnabled = true;

        private static string ClassName => $"[{nameof(SignInViewModel)}]";

        public SignInViewModel(ISignInService signInService,
            IOtaManager otaManager,
            INavigationService navigationService,
            IPageBuilder pageBuilder,
            IAppModeService appModeService,
            IAppConfiguration appConfiguration,
            IAppVersionProvider appVersionProvider,
            IXamarinLauncher launcher,
            IAnalyticsAdapter analyticsAdapter)
        {
            _signInService = signInService;
            _otaManager = otaManager;
            _navigationService = navigationService;
            _pageBuilder = pageBuilder;
            _appModeService = appModeService;
            _appConfiguration = appConfiguration;
            _appVersionProvider = appVersionProvider;
            _launcher = launcher;
            _analyticsAdapter = analyticsAdapter;

            SignInCommand = new AsyncCommand(SignIn);
            PasswordResetCommand = new AsyncCommand(OpenPasswordReset);
            CollectionCodeCommand = CommandFactory.Create(() => _otaManager.Start());
            TestCardCommand = CommandFactory.Create(() => _navigationService.PushAsync(_pageBuilder.TestCard()));
        }

        public ICommand SignInCommand { get; }

        public ICommand PasswordResetCommand { get; }

        public ICommand CollectionCodeCommand { get; }

        public ICommand TestCardCommand { get; }

        public string Username
        {
            get => _username;
            set
            {
                // SetProperty returns true only on a real change, so LoginButtonEnabled is
                // re-raised only then.
                if (SetProperty(ref _username, value))
                {
                    OnPropertyChanged(nameof(LoginButtonEnabled));
                }
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (SetProperty(ref _password, value))
                {
                    OnPropertyChanged(nameof(LoginButtonEnabled));
                }
            }
        }

        /// <summary>
        /// False while a sign-in is under way, so the entries and buttons can't start another.
        /// </summary>
        public bool SignInEnabled
        {
            get => _signInEnabled;
            private set
            {
                if (SetProperty(ref _signInEnabled, value))
                {
                    OnPropertyChanged(nameof(LoginButtonEnabled));
                }
            }
        }

        /// <summary>
        /// The user name needs a non-whitespace character, but the password only needs to be
        /// non-empty. A password of spaces enables the button.
        /// </summary>
        public bool LoginButtonEnabled => SignInEnabled && !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrEmpty(Password);

        public string SignInResultText
        {
            get => _signInResultText;
            private set => SetProperty(ref _signInResultText, value);
        }

        public string SignInResultTextOta
        {
            get => _signInResultTextOta;
            private set => SetProperty(ref _signInResultTextOta, value);
        }

        /// <summary>
        /// The way back to production (and the test card) is offered outside production only.
        /// </summary>
        public bool ReturnToProdModeButtonVisible => _appModeService.GetMode() != AppMode.Production;

        /// <summary>
        /// This is computed on every read and nothing here raises a change for it. The view sees a
        /// mode change only when it reads the value again.
        /// </summary>
        public string DevModeInstructionText => _appModeService.GetMode() == AppMode.Production
            ? string.Empty
            : $"{_appModeService.GetMode()} mode, {_appConfiguration.Environment}. Use the test card to change it.";

        /// <summary>
        /// Outside production the environment name replaces "Version", as on the other screens.
        /// </summary>
        public string VersionText => _appModeService.GetMode() == AppMode.Production
            ? $"Version : {_appVersionProvider.Version}"
            : $"{_appConfiguration.Environment} : {_appVersionProvider.Version}";

        /// <summary>
        /// On success the password is forgotten and the config retrieval starts; otherwise the
        /// reason is shown and the user may try again.
        /// </summary>
        public async Task SignIn()
        {
            var methodId = $"{ClassName}.[SignIn]";
            Logger.LogDebug($"{methodId} Entered method");

            // This is cleared before the first await, so a second tap cannot start a parallel
            // sign-in. The finally block re-enables it on every path, success included.
            SignInEnabled = false;
            // Both texts are set because each sign-in page binds its own.
            ShowResult("Signing in...");

            try
            {
                // Only the user name is trimmed; the password is sent exactly as typed.
                var result = await _signInService.DoSignIn(Username?.Trim(), Password);
                Logger.LogDebug($"{methodId} Sign in result: {result}");

                if (result == SignInResult.Successful)
                {
                    // Clearing the password also re-raises LoginButtonEnabled, so the button stays
                    // off until a new password is typed.
                    Password = string.Empty;
                    ShowResult(string.Empty);
                    App.DoRetrieveConfig();
                }
                else
                {
                    ShowResult(DescribeFailure(result));
                }
            }
            catch (Exception e)
            {
                // Any exception, including one thrown for an unreachable identity server, ends in
                // the generic message, because FailedError falls to the default case.
                Logger.LogError($"{methodId} Sign in failed: {e}");
                ShowResult(DescribeFailure(SignInResult.FailedError));
            }
            finally
            {
                SignInEnabled = true;
            }
        }

        private async Task OpenPasswordReset()
        {
            var methodId = $"{ClassName}.[OpenPasswordReset]";
            var url = _appConfiguration.PasswordResetUrl;
            Logger.LogDebug($"{methodId} Opening the password reset page");

            // A URL that cannot be opened shows nothing to the user. Analytics records the outcome
            // either way.
            var canOpen = await _launcher.CanOpenAsync(url);
            if (canOpen)
            {
                await _launcher.OpenAsync(url);
            }

            _analyticsAdapter.TrackCantSignIn(canOpen);
        }

        private void ShowResult(string text)
        {
            SignInResultText = text;
            SignInResultTextOta = text;
        }

        /// <summary>
        /// Any result not listed, such as FailedError, gets the generic message.
        /// </summary>
        private static string DescribeFailure(SignInResult result)
        {
            switch (result)
            {
                case SignInResult.FailedInvalid:
                    return "The user name or password is not correct.";
                case SignInResult.FailedLockedOut:
                    return "This account is locked. Please reset your password.";
                case SignInResult.FailedNoSignal:
                    return "No signal. Please check your connection and try again.";
                case SignInResult.CannotReachHost:
                    return "The server could not be reached. Please try again later.";
                case SignInResult.IncorrectUserType:
                    return "This account can't be used with this app.";
                default:
                    return "Something went wrong while signing in. Please try again.";
            }
        }
    }
}
