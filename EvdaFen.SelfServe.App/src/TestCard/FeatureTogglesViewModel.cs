/*
 * Backs a settings page for switching feature toggles and driving a BLE lock simulator. Most
 * public properties read and write straight through to injected toggle services. A parallel set of
 * *Enabled properties decides which switches can be used, and UpdateUiForGlobalToggle recomputes
 * them after any master switch or configuration change. Simulator lock layouts are a name plus
 * JSON text: they are validated, stored through the configuration service, listed sorted by name
 * in Configurations, and applied by LockConfigChanged, which calls App.StartBleLockSimulator. Init
 * must run after construction so the stored selection is loaded and applied, and so ExitCommand
 * and the enabled flags get their first values.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using MvvmHelpers;
using Xamarin.Forms;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.DevModeControlToggleData;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Common.Services.LockSimulatorConfigurationData;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Simulator.Json;
using Simulator;

namespace EvdaFen.SelfServe.App.TestCard
{
    /// <summary>
    /// View model whose only own state is the enabled flags, the configuration name being edited,
    /// the selected configuration and a cached multi-size doors master value; every other toggle
    /// value lives in the injected services.
    /// </summary>
    public class FeatureTogglesViewModel : SecureViewModelBase
    {
        /// <summary>
        /// The five toggle services back the pass-through properties below, and no value read from
        /// them is cached except the multi-size doors master switch.
        /// </summary>
        readonly IReturnsToggles _returnsToggles;
        readonly IFeatureToggles _featureToggles;
        readonly IMultiSizeDoorsToggles _multiSizeDoorsToggles;
        readonly IReopenLockersToggles _reopenDoorsToggles;
        readonly IPickUpMyDeliveryToggles _pickUpMyDeliveryToggles;
        /// <summary>
        /// Consulted only in ProcessMSDToggle, to refuse changing the multi-size doors setting in
        /// production mode.
        /// </summary>
        readonly IAppModeService _appModeService;
        /// <summary>
        /// Stores, looks up, lists and removes named simulator lock configurations, and holds their
        /// Selected flags.
        /// </summary>
        readonly ILockSimulatorConfigurationService _lockSimulatorConfigurationService;
        /// <summary>
        /// Used for the overwrite confirmation dialog in PromptSaveLockConfiguration and for the
        /// pop to root in ExitCommand.
        /// </summary>
        readonly INavigationService _navigationService;
        /// <summary>
        /// Backing fields for the Save, Clear and server status button flags; their property
        /// setters also make the matching command re-query CanExecute.
        /// </summary>
        bool _lockSimulatorSaveCustomLockerEnabled;
        bool _lockSimulatorClearCustomLockerEnabled;
        bool _lockSimulatorDisplayServerStatusButtonEnabled;
        /// <summary>
        /// Name typed for the configuration being edited; together with the JSON text it gates the
        /// Save and Clear buttons.
        /// </summary>
        string _lockConfigurationName;
        /// <summary>
        /// Configuration picked from Configurations, or null when none is selected.
        /// </summary>
        LockSimulatorJsonConfiguration _selectedConfiguration;
        /// <summary>
        /// Enabled flags for the Returns switches. These and the other *Enabled fields below are UI
        /// state only, are never persisted, and are all rewritten on each UpdateUiForGlobalToggle
        /// call.
        /// </summary>
        bool _returns_UseReturnsEnhancementsEnabled;
        bool _returns_UseControlTogglesEnabled;
        bool _returns_UselocksFoundResultEnabled;
        bool _returns_ConnectedEnabled;
        bool _returns_SiteDataRetrievedEnabled;
        bool _returns_DoorOpenedEnabled;
        bool _returns_AvailableDoorsAtSiteNotFoundInScanEnabled;
        bool _returns_ValidDoorEnabled;
        /// <summary>
        /// Enabled flags for the multi-size doors switches.
        /// </summary>
        bool _msd_UseMsdEnhancementsEnabled;
        bool _msd_UseControlTogglesEnabled;
        bool _msd_BluetoothAvailableEnabled;
        bool _msd_ErrorWhileScanningEnabled;
        bool _msd_AnyLocksFoundEnabled;
        bool _msd_AvailableLocksFoundEnabled;
        bool _msd_ConnectedEnabled;
        bool _msd_SiteDataRetrievedEnabled;
        bool _msd_DoorOpenedEnabled;
        bool _msd_AvailableDoorsAtSiteNotFoundInScanEnabled;
        bool _msd_OneOrMorePotentialDoorsEnabled;
        bool _msd_DoorStillOpenEnabled;
        bool _msd_FirstTimeDoorOpenedEnabled;
        bool _msd_FieldCompanyVerifyEnabledEnabled;
        bool _msd_FieldCompanyIsUtlUtlSkyEnabled;
        /// <summary>
        /// Enabled flags for the reopen lockers switches.
        /// </summary>
        bool _reopen_UseControlTogglesEnabled;
        bool _reopen_BluetoothAvailableEnabled;
        bool _reopen_ErrorWhileScanningEnabled;
        bool _reopen_AnyLocksFoundEnabled;
        bool _reopen_AvailableLocksFoundEnabled;
        bool _reopen_ErrorOpeningLockerEnabled;
        bool _reopen_AnyLockersReopenedEnabled;
        bool _reopen_DoorStillOpenEnabled;
        /// <summary>
        /// Enabled flags for the pick up my delivery switches.
        /// </summary>
        bool _pickUpMyDeliveryUseControlTogglesEnabled;
        bool _pickUpMyDeliveryBluetoothAvailableEnabled;
        bool _pickUpMyDeliveryDataConnectedEnabled;
        bool _pickUpMyDeliveryDeliveryItemDataRetrievedEnabled;
        bool _pickUpMyDeliveryExpectedDoorsEnabled;
        bool _pickUpMyDeliveryErrorWhileScanningEnabled;
        bool _pickUpMyDeliveryAnyLocksFoundEnabled;
        bool _pickUpMyDeliveryExpectedLocksFoundEnabled;
        bool _pickUpMyDeliveryUnexpectedLocksFoundEnabled;
        bool _pickUpMyDeliveryErrorOpeningLockerEnabled;
        bool _pickUpMyDeliveryAnyLockersOpenedEnabled;
        bool _pickUpMyDeliveryDoorStillOpenEnabled;
        /// <summary>
        /// Cache of the multi-size doors master switch: null until the getter first reads the
        /// toggle service, after which the getter returns only this cached value.
        /// </summary>
        bool? _multiSizeDoorEnhancementsOn;

        /// <summary>
        /// Commands bound by the page; all are created in the constructor except ExitCommand, which
        /// UpdateUiForGlobalToggle assigns, so it stays null until the first refresh.
        /// </summary>
        public ICommand LockSimulatorOnToggledCommand { get; set; }
        
        public ICommand LockConfigChangedCommand { get; set; }

        public Command SaveCustomLockersTextCommand { get; set; }

        public Command ClearCustomLockersTextCommand { get; set; }

        public Command DisplayLockServerStatusCommand { get; set; }

        public Command RemoveSelectedConfigurationCommand { get; set; }

        public ICommand ReturnsEnhancementsOnToggledCommand { get; set; }

        public ICommand ReturnsUseControlTogglesToggledCommand { get; set; }

        public ICommand MsdEnhancementsOnToggledCommand { get; set; }

        public ICommand MsdUseControlTogglesToggledCommand { get; set; }

        public ICommand ReopenUseControlTogglesToggledCommand { get; set; }
        
        public ICommand PickUpMyDeliveryEnhancementsOnToggledCommand { get; set; }

        public ICommand PickUpMyDeliveryUseControlTogglesToggledCommand { get; set; }

        public ICommand ExitCommand { get; set; }

        /// <summary>
        /// Derived from LockSimulatorOn, so the LockSimulatorOn setter also raises this name,
        /// because nothing else notifies for it.
        /// </summary>
        public bool BleLockSimulatorConfigEnabled => LockSimulatorOn;

        /// <summary>
        /// Writes through to the feature toggle store only; the simulator is started again in
        /// LockSimulatorOnChanged through LockSimulatorOnToggledCommand, not here.
        /// </summary>
        public bool LockSimulatorOn
        {
            get => _featureToggles.UseBleLockSimulator;
            set
            {
                _featureToggles.UseBleLockSimulator = value;
                OnPropertyChanged(nameof(LockSimulatorOn));
                OnPropertyChanged(nameof(BleLockSimulatorConfigEnabled));
            }
        }
        
        /// <summary>
        /// Pass-through to the simulator configuration number in the feature toggle store; no range
        /// check is made here.
        /// </summary>
        public int BleLockSimulatorConfig
        {
            get => _featureToggles.BleLockSimulatorConfig;
            set
            {
                _featureToggles.BleLockSimulatorConfig = value;
                OnPropertyChanged(nameof(BleLockSimulatorConfig));
            }
        }

        /// <summary>
        /// The editor text is kept in the feature toggle store as CustomLockersText rather than in
        /// a field of this class.
        /// </summary>
        public string LockConfigurationJson
        {
            get => _featureToggles.CustomLockersText;
            set
            {
                // Compares against the stored text, which is already normalised, so a value that
                // differs only by curly quotes still counts as a change and is rewritten.
                if (string.Equals(value, _featureToggles.CustomLockersText))
                    return;

                _featureToggles.CustomLockersText = value;

                // Replaces typographic double quotes with straight ones so the text can parse as
                // JSON, for example “Name” becomes "Name"; empty or whitespace text is stored
                // unchanged.
                if (!string.IsNullOrWhiteSpace(_featureToggles.CustomLockersText))
                    _featureToggles.CustomLockersText = _featureToggles.CustomLockersText.Replace('“', '\"').Replace('”', '\"');

                // Recomputed before notifying so the Save and Clear buttons match the new text;
                // the notification makes the editor re-read the normalised value.
                UpdateLockSimulatorSaveCustomLockersEnabled();
                OnPropertyChanged(nameof(LockConfigurationJson));
            }
        }

        /// <summary>
        /// Plain pass-throughs to the feature toggle store that raise a change only for their own
        /// name.
        /// </summary>
        public bool BlockApiCalls
        {
            get => _featureToggles.BlockApiCalls;
            set
            {
                _featureToggles.BlockApiCalls = value;
                OnPropertyChanged(nameof(BlockApiCalls));
            }
        }

        public bool IsRainbowMode
        {
            get => _featureToggles.IsRainbowMode;
            set
            {
                _featureToggles.IsRainbowMode = value;
                OnPropertyChanged(nameof(IsRainbowMode));
            }
        }

        /// <summary>
        /// ChangeCanExecute makes SaveCustomLockersTextCommand re-query its predicate, which
        /// returns this flag; the command must already exist, because a null command throws here.
        /// </summary>
        public bool LockSimulatorSaveCustomLockersEnabled
        {
            get => _lockSimulatorSaveCustomLockerEnabled;
            set
            {
                SetProperty(ref _lockSimulatorSaveCustomLockerEnabled, value);
                SaveCustomLockersTextCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Same pattern for the Clear button: the flag is the predicate of
        /// ClearCustomLockersTextCommand.
        /// </summary>
        public bool LockSimulatorClearCustomLockersEnabled
        {
            get => _lockSimulatorClearCustomLockerEnabled;
            set
            {
                SetProperty(ref _lockSimulatorClearCustomLockerEnabled, value);
                ClearCustomLockersTextCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Same pattern for the server status button; UpdateUiForGlobalToggle sets it from
        /// UseBleLockSimulator.
        /// </summary>
        public bool LockSimulatorDisplayServerStatusButtonEnabled
        {
            get => _lockSimulatorDisplayServerStatusButtonEnabled;
            set
            {
                SetProperty(ref _lockSimulatorDisplayServerStatusButtonEnabled, value);
                DisplayLockServerStatusCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// CanExecute predicate for RemoveSelectedConfigurationCommand.
        /// </summary>
        bool CanRemoveSelectedConfiguration => SelectedConfiguration != null;

        /// <summary>
        /// Stored configurations sorted by name; UpdateDisplayConfigurations replaces the whole
        /// contents in one range operation.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<LockSimulatorJsonConfiguration> Configurations { get; set; }

        public LockSimulatorJsonConfiguration SelectedConfiguration
        {
            get => _selectedConfiguration;
            set
            {
                // Has no equality check, so every assignment notifies and re-queries the remove
                // command; the null-conditional call lets this run before the command exists.
                _selectedConfiguration = value;
                OnPropertyChanged(nameof(SelectedConfiguration));
                RemoveSelectedConfigurationCommand?.ChangeCanExecute();
            }
        }

        public string LockConfigurationName
        {
            get => _lockConfigurationName;
            set
            {
                // Has no equality check, so even an identical name recomputes the Save and Clear
                // flags.
                _lockConfigurationName = value;
                UpdateLockSimulatorSaveCustomLockersEnabled();
                OnPropertyChanged(nameof(LockConfigurationName));
            }
        }

        /// <summary>
        /// This and the other *Enabled properties below only hold a flag and notify through
        /// SetProperty; UpdateUiForGlobalToggle assigns them.
        /// </summary>
        public bool ReturnsUseReturnsEnhancementsEnabled
        {
            get => _returns_UseReturnsEnhancementsEnabled;
            set
            {
                SetProperty(ref _returns_UseReturnsEnhancementsEnabled, value);
            }
        }

        public bool ReturnsUseControlTogglesEnabled
        {
            get => _returns_UseControlTogglesEnabled;
            set
            {
                SetProperty(ref _returns_UseControlTogglesEnabled, value);
            }
        }

        public bool ReturnsLocksFoundResultEnabled
        {
            get => _returns_UselocksFoundResultEnabled;
            set
            {
                SetProperty(ref _returns_UselocksFoundResultEnabled, value);
            }
        }

        public bool ReturnsConnectedEnabled
        {
            get => _returns_ConnectedEnabled;
            set
            {
                SetProperty(ref _returns_ConnectedEnabled, value);
            }
        }

        public bool ReturnsSiteDataRetrievedEnabled
        {
            get => _returns_SiteDataRetrievedEnabled;
            set
            {
                SetProperty(ref _returns_SiteDataRetrievedEnabled, value);
            }
        }

        public bool ReturnsDoorOpenedEnabled
        {
            get => _returns_DoorOpenedEnabled;
            set
            {
                SetProperty(ref _returns_DoorOpenedEnabled, value);
            }
        }

        public bool ReturnsAvailableDoorsAtSiteNotFoundInScanEnabled
        {
            get => _returns_AvailableDoorsAtSiteNotFoundInScanEnabled;
            set
            {
                SetProperty(ref _returns_AvailableDoorsAtSiteNotFoundInScanEnabled, value);
            }
        }

        public bool ReturnsValidDoorEnabled
        {
            get => _returns_ValidDoorEnabled;
            set
            {
                SetProperty(ref _returns_ValidDoorEnabled, value);
            }
        }

        public bool MsdUseMsdEnhancementsEnabled
        {
            get => _msd_UseMsdEnhancementsEnabled;
            set
            {
                SetProperty(ref _msd_UseMsdEnhancementsEnabled, value);
            }
        }

        public bool MsdUseControlTogglesEnabled
        {
            get => _msd_UseControlTogglesEnabled;
            set
            {
                SetProperty(ref _msd_UseControlTogglesEnabled, value);
            }
        }

        public bool MsdBluetoothAvailableEnabled
        {
            get => _msd_BluetoothAvailableEnabled;
            set
            {
                SetProperty(ref _msd_BluetoothAvailableEnabled, value);
            }
        }

        public bool MsdErrorWhileScanningEnabled
        {
            get => _msd_ErrorWhileScanningEnabled;
            set
            {
                SetProperty(ref _msd_ErrorWhileScanningEnabled, value);
            }
        }

        public bool MsdAnyLocksFoundEnabled
        {
            get => _msd_AnyLocksFoundEnabled;
            set
            {
                SetProperty(ref _msd_AnyLocksFoundEnabled, value);
            }
        }

        public bool MsdAvailableLocksFoundEnabled
        {
            get => _msd_AvailableLocksFoundEnabled;
            set
            {
                SetProperty(ref _msd_AvailableLocksFoundEnabled, value);
            }
        }

        public bool MsdConnectedEnabled
        {
            get => _msd_ConnectedEnabled;
            set
            {
                SetProperty(ref _msd_ConnectedEnabled, value);
            }
        }

        public bool MsdSiteDataRetrievedEnabled
        {
            get => _msd_SiteDataRetrievedEnabled;
            set
            {
                SetProperty(ref _msd_SiteDataRetrievedEnabled, value);
            }
        }

        public bool MsdDoorOpenedEnabled
        {
            get => _msd_DoorOpenedEnabled;
            set
            {
                SetProperty(ref _msd_DoorOpenedEnabled, value);
            }
        }

        public bool MsdOneOrMorePotentialDoorsEnabled
        {
            get => _msd_OneOrMorePotentialDoorsEnabled;
            set
            {
                SetProperty(ref _msd_OneOrMorePotentialDoorsEnabled, value);
            }
        }

        public bool MsdAvailableDoorsAtSiteNotFoundInScanEnabled
        {
            get => _msd_AvailableDoorsAtSiteNotFoundInScanEnabled;
            set
            {
                SetProperty(ref _msd_AvailableDoorsAtSiteNotFoundInScanEnabled, value);
            }
        }

        public bool MsdDoorStillOpenEnabled
        {
            get => _msd_DoorStillOpenEnabled;
            set
            {
                SetProperty(ref _msd_DoorStillOpenEnabled, value);
            }
        }

        public bool MsdFirstTimeDoorOpenedEnabled
        {
            get => _msd_FirstTimeDoorOpenedEnabled;
            set
            {
                SetProperty(ref _msd_FirstTimeDoorOpenedEnabled, value);
            }
        }

        public bool MsdFieldCompanyVerifyEnabledEnabled
        {
            get => _msd_FieldCompanyVerifyEnabledEnabled;
            set
            {
                SetProperty(ref _msd_FieldCompanyVerifyEnabledEnabled, value);
            }
        }

        /// <summary>
        /// Backed by _msd_FieldCompanyIsUtlUtlSkyEnabled, which is read and written only here.
        /// </summary>
        public bool MsdSkipConfirmForSameSizeDoorsEnabled
        {
            get => _msd_FieldCompanyIsUtlUtlSkyEnabled;
            set
            {
                SetProperty(ref _msd_FieldCompanyIsUtlUtlSkyEnabled, value);
            }
        }

        public bool ReopenUseControlTogglesEnabled
        {
            get => _reopen_UseControlTogglesEnabled;
            set
            {
                SetProperty(ref _reopen_UseControlTogglesEnabled, value);
            }
        }

        public bool ReopenBluetoothAvailableEnabled
        {
            get => _reopen_BluetoothAvailableEnabled;
            set
            {
                SetProperty(ref _reopen_BluetoothAvailableEnabled, value);
            }
        }

        public bool ReopenErrorWhileScanningEnabled
        {
            get => _reopen_ErrorWhileScanningEnabled;
            set
            {
                SetProperty(ref _reopen_ErrorWhileScanningEnabled, value);
            }
        }

        public bool ReopenAnyLocksFoundEnabled
        {
            get => _reopen_AnyLocksFoundEnabled;
            set
            {
                SetProperty(ref _reopen_AnyLocksFoundEnabled, value);
            }
        }

        /// <summary>
        /// Backed by _reopen_AvailableLocksFoundEnabled.
        /// </summary>
        public bool ReopenDynamicLocksFoundEnabled
        {
            get => _reopen_AvailableLocksFoundEnabled;
            set
            {
                SetProperty(ref _reopen_AvailableLocksFoundEnabled, value);
            }
        }

        public bool ReopenErrorOpeningLockerEnabled
        {
            get => _reopen_ErrorOpeningLockerEnabled;
            set
            {
               SetProperty(ref _reopen_ErrorOpeningLockerEnabled, value);
            }
        }

        public bool ReopenAnyLockersReopenedEnabled
        {
            get => _reopen_AnyLockersReopenedEnabled;
            set
            {
                SetProperty(ref _reopen_AnyLockersReopenedEnabled, value);
            }
        }

        public bool ReopenDoorStillOpenEnabled
        {
            get => _reopen_DoorStillOpenEnabled;
            set
            {
                SetProperty(ref _reopen_DoorStillOpenEnabled, value);
            }
        }

        public bool PickUpMyDeliveryUseControlTogglesEnabled
        {
            get => _pickUpMyDeliveryUseControlTogglesEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryUseControlTogglesEnabled, value);
            }
        }

        public bool PickUpMyDeliveryBluetoothAvailableEnabled
        {
            get => _pickUpMyDeliveryBluetoothAvailableEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryBluetoothAvailableEnabled, value);
            }
        }

        public bool PickUpMyDeliveryDataConnectedEnabled
        {
            get => _pickUpMyDeliveryDataConnectedEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryDataConnectedEnabled, value);
            }
        }
        public bool PickUpMyDeliveryDeliveryItemDataRetrievedEnabled
        {
            get => _pickUpMyDeliveryDeliveryItemDataRetrievedEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryDeliveryItemDataRetrievedEnabled, value);
            }
        }

        public bool PickUpMyDeliveryExpectedDoorsEnabled
        {
            get => _pickUpMyDeliveryExpectedDoorsEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryExpectedDoorsEnabled, value);
            }
        }

        public bool PickUpMyDeliveryErrorWhileScanningEnabled
        {
            get => _pickUpMyDeliveryErrorWhileScanningEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryErrorWhileScanningEnabled, value);
            }
        }

        public bool PickUpMyDeliveryAnyLocksFoundEnabled
        {
            get => _pickUpMyDeliveryAnyLocksFoundEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryAnyLocksFoundEnabled, value);
            }
        }

        public bool PickUpMyDeliveryExpectedLocksFoundEnabled
        {
            get => _pickUpMyDeliveryExpectedLocksFoundEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryExpectedLocksFoundEnabled, value);
            }
        }

        public bool PickUpMyDeliveryUnexpectedLocksFoundEnabled
        {
            get => _pickUpMyDeliveryUnexpectedLocksFoundEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryUnexpectedLocksFoundEnabled, value);
            }
        }

        public bool PickUpMyDeliveryErrorOpeningLockerEnabled
        {
            get => _pickUpMyDeliveryErrorOpeningLockerEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryErrorOpeningLockerEnabled, value);
            }
        }

        public bool PickUpMyDeliveryAnyLockersOpenedEnabled
        {
            get => _pickUpMyDeliveryAnyLockersOpenedEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryAnyLockersOpenedEnabled, value);
            }
        }

        public bool PickUpMyDeliveryDoorStillOpenEnabled
        {
            get => _pickUpMyDeliveryDoorStillOpenEnabled;
            set
            {
                SetProperty(ref _pickUpMyDeliveryDoorStillOpenEnabled, value);
            }
        }

        /// <summary>
        /// Returns master switch: an equal value is ignored, otherwise the store is written, every
        /// binding is told to re-read, and the enabled flags are recomputed.
        /// </summary>
        public bool ReturnsEnhancementsOn
        {
            get => _returnsToggles.ReturnsEnhancementsOn;
            set
            {
                if (_returnsToggles.ReturnsEnhancementsOn == value)
                    return;

                _returnsToggles.ReturnsEnhancementsOn = value;
                // An empty property name is the INotifyPropertyChanged convention for "all
                // properties changed", which also refreshes the pass-through properties that never
                // notify themselves.
                OnPropertyChanged(string.Empty);
                UpdateUiForGlobalToggle();
            }
        }

        /// <summary>
        /// Only refreshes the UI here; the simulator is started again by
        /// ReturnsUseControlTogglesToggledCommand.
        /// </summary>
        public bool ReturnsUseControlToggles
        {
            get => _returnsToggles.UseControlToggles;
            set
            {
                if (_returnsToggles.UseControlToggles == value)
                    return;

                _returnsToggles.UseControlToggles = value;
                OnPropertyChanged(string.Empty);
                UpdateUiForGlobalToggle();
            }
        }

        /// <summary>
        /// Names of the LocksFoundResult enum members, filled once in the constructor to list the
        /// choices for ReturnsLocksFound.
        /// </summary>
        public string[] ReturnsLocksFoundOptions { get; private set; }

        /// <summary>
        /// Pass-through to the Returns store with no change notification. The other condition
        /// properties for Returns, multi-size doors, reopen and pick up my delivery follow the same
        /// pattern, and reach the screen only through the empty-name notifications the master
        /// switches raise.
        /// </summary>
        public LocksFoundResult ReturnsLocksFound
        {
            get => _returnsToggles.LocksFound;
            set
            {
                _returnsToggles.LocksFound = value;
            }
        }

        public bool ReturnsConnected
        {
            get => _returnsToggles.Connected;
            set
            {
                _returnsToggles.Connected = value;
            }
        }

        public bool ReturnsSiteDataRetrieved
        {
            get => _returnsToggles.SiteDataRetrieved;
            set
            {
                _returnsToggles.SiteDataRetrieved = value;
            }
        }

        public bool ReturnsDoorOpened
        {
            get => _returnsToggles.DoorOpened;
            set
            {
                _returnsToggles.DoorOpened = value;
            }
        }

        public bool ReturnsAvailableDoorsAtSiteNotFoundInScan
        {
            get => _returnsToggles.AvailableDoorsAtSiteNotFoundInScan;
            set
            {
                _returnsToggles.AvailableDoorsAtSiteNotFoundInScan = value;
            }
        }

        public bool ReturnsValidDoor
        {
            get => _returnsToggles.ValidDoor;
            set
            {
                _returnsToggles.ValidDoor = value;
            }
        }

        public bool MultiSizeDoorsEnhancementsOn
        {
            get {
                // Reads the toggle service once and keeps the result, so a later change to the
                // service value is not seen by this getter.
                if (!_multiSizeDoorEnhancementsOn.HasValue)
                    _multiSizeDoorEnhancementsOn = _multiSizeDoorsToggles.MultiSizeDoorsEnhancementsOn;

                return _multiSizeDoorEnhancementsOn.Value;
            }
            set
            {
                // The equality check reads the toggle service, while the assignment updates only
                // the cached field; the stored setting is changed by ProcessMSDToggle through the
                // settings service.
                if (_multiSizeDoorsToggles.MultiSizeDoorsEnhancementsOn == value)
                    return;

                _multiSizeDoorEnhancementsOn = value;
                OnPropertyChanged(string.Empty);
                UpdateUiForGlobalToggle();
            }
        }

        /// <summary>
        /// Multi-size doors control-toggles switch: UpdateUiForGlobalToggle enables or disables all
        /// thirteen multi-size condition switches from it.
        /// </summary>
        public bool MsdUseControlToggles
        {
            get => _multiSizeDoorsToggles.UseControlToggles;
            set
            {
                if (_multiSizeDoorsToggles.UseControlToggles == value)
                    return;
                    
                _multiSizeDoorsToggles.UseControlToggles = value;
                OnPropertyChanged(string.Empty);
                UpdateUiForGlobalToggle();
            }
        }

        public bool MsdBluetoothAvailable
        {
            get => _multiSizeDoorsToggles.BluetoothAvailable;
            set
            {
                _multiSizeDoorsToggles.BluetoothAvailable = value;
            }
        }

        public bool MsdErrorWhileScanning
        {
            get => _multiSizeDoorsToggles.ErrorWhileScanning;
            set
            {
                _multiSizeDoorsToggles.ErrorWhileScanning = value;
            }
        }

        public bool MsdAnyLocksFound
        {
            get => _multiSizeDoorsToggles.AnyLocksFound;
            set
            {
                _multiSizeDoorsToggles.AnyLocksFound = value;
            }
        }

        public bool MsdAvailableLocksFound
        {
            get => _multiSizeDoorsToggles.AvailableLocksFound;
            set
            {
                _multiSizeDoorsToggles.AvailableLocksFound = value;
            }
        }

        public bool MsdConnected
        {
            get => _multiSizeDoorsToggles.Connected;
            set
            {
                _multiSizeDoorsToggles.Connected = value;
            }
        }

        public bool MsdSiteDataRetrieved
        {
            get => _multiSizeDoorsToggles.SiteDataRetrieved;
            set
            {
                _multiSizeDoorsToggles.SiteDataRetrieved = value;
            }
        }

        public bool MsdDoorOpened
        {
            get => _multiSizeDoorsToggles.DoorOpened;
            set
            {
                _multiSizeDoorsToggles.DoorOpened = value;
            }
        }

        public bool MsdAvailableDoorsAtSiteNotFoundInScan
        {
            get => _multiSizeDoorsToggles.AvailableDoorsAtSiteNotFoundInScan;
            set
            {
                _multiSizeDoorsToggles.AvailableDoorsAtSiteNotFoundInScan = value;
            }
        }

        public bool MsdOneOrMorePotentialDoors
        {
            get => _multiSizeDoorsToggles.OneOrMorePotentialDoors;
            set
            {
                _multiSizeDoorsToggles.OneOrMorePotentialDoors = value;
            }
        }

        public bool MsdDoorStillOpen
        {
            get => _multiSizeDoorsToggles.DoorStillOpen;
            set
            {
                _multiSizeDoorsToggles.DoorStillOpen = value;
            }
        }

        public bool MsdFirstTimeDoorOpened
        {
            get => _multiSizeDoorsToggles.FirstTimeDoorOpened;
            set
            {
                _multiSizeDoorsToggles.FirstTimeDoorOpened = value;
            }
        }

        public bool MsdFieldCompanyVerifyEnabled
        {
            get => _multiSizeDoorsToggles.FieldCompanyVerifyEnabled;
            set
            {
                _multiSizeDoorsToggles.FieldCompanyVerifyEnabled = value;
            }
        }

        public bool MsdSkipConfirmForSameSizeDoors
        {
            get => _multiSizeDoorsToggles.SkipConfirmForSameSizeDoors;
            set
            {
                _multiSizeDoorsToggles.SkipConfirmForSameSizeDoors = value;
            }
        }

        /// <summary>
        /// Reopen control-toggles switch, same pattern as the other groups; UpdateUiForGlobalToggle
        /// enables or disables the seven reopen condition switches from it.
        /// </summary>
        public bool ReopenUseControlToggles
        {
            get => _reopenDoorsToggles.UseControlToggles;
            set
            {
                if (_reopenDoorsToggles.UseControlToggles == value)
                    return;

                _reopenDoorsToggles.UseControlToggles = value;
                OnPropertyChanged(string.Empty);
                UpdateUiForGlobalToggle();
            }
        }

        public bool ReopenBluetoothAvailable
        {
            get => _reopenDoorsToggles.BluetoothAvailable;
            set
            {
                _reopenDoorsToggles.BluetoothAvailable = value;
            }
        }

        public bool ReopenErrorWhileScanning
        {
            get => _reopenDoorsToggles.ErrorWhileScanning;
            set
            {
                _reopenDoorsToggles.ErrorWhileScanning = value;
            }
        }

        public bool ReopenAnyLocksFound
        {
            get => _reopenDoorsToggles.AnyLocksFound;
            set
            {
                _reopenDoorsToggles.AnyLocksFound = value;
            }
        }

        public bool ReopenDynamicLocksFound
        {
            get => _reopenDoorsToggles.DynamicLocksFound;
            set
            {
                _reopenDoorsToggles.DynamicLocksFound = value;
            }
        }

        public bool ReopenErrorOpeningLocker
        {
            get => _reopenDoorsToggles.ErrorOpeningLocker;
            set
            {
                _reopenDoorsToggles.ErrorOpeningLocker = value;
            }
        }

        public bool ReopenAnyLockersReopened
        {
            get => _reopenDoorsToggles.AnyLockersReopened;
            set
            {
                _reopenDoorsToggles.AnyLockersReopened = value;
            }
        }

        public bool ReopenDoorStillOpen
        {
            get => _reopenDoorsToggles.DoorStillOpen;
            set
            {
                _reopenDoorsToggles.DoorStillOpen = value;
            }
        }

        /// <summary>
        /// Pick up my delivery master switch: same equal-value guard, full notification and refresh
        /// as the Returns master.
        /// </summary>
        public bool PickUpMyDeliveryEnhancementsOn
        {
            get => _pickUpMyDeliveryToggles.PickUpMyDeliveryEnhancementsOn;
            set
            {
                if (_pickUpMyDeliveryToggles.PickUpMyDeliveryEnhancementsOn == value)
                    return;

                _pickUpMyDeliveryToggles.PickUpMyDeliveryEnhancementsOn = value;
                OnPropertyChanged(string.Empty);
                UpdateUiForGlobalToggle();
            }
        }

        /// <summary>
        /// Enables or disables the eleven pick up my delivery condition switches through
        /// UpdateUiForGlobalToggle.
        /// </summary>
        public bool PickUpMyDeliveryUseControlToggles
        {
            get => _pickUpMyDeliveryToggles.UseControlToggles;
            set
            {
                if (_pickUpMyDeliveryToggles.UseControlToggles == value)
                    return;

                _pickUpMyDeliveryToggles.UseControlToggles = value;
                OnPropertyChanged(string.Empty);
                UpdateUiForGlobalToggle();
            }
        }

        public bool PickUpMyDeliveryBluetoothAvailable
        {
            get => _pickUpMyDeliveryToggles.BluetoothAvailable;
            set
            {
                _pickUpMyDeliveryToggles.BluetoothAvailable = value;
            }
        }

        public bool PickUpMyDeliveryDataConnected
        {
            get => _pickUpMyDeliveryToggles.DataConnected;
            set
            {
                _pickUpMyDeliveryToggles.DataConnected = value;
            }
        }

        public bool PickUpMyDeliveryDeliveryItemDataRetrieved
        {
            get => _pickUpMyDeliveryToggles.DeliveryItemDataRetrieved;
            set
            {
                _pickUpMyDeliveryToggles.DeliveryItemDataRetrieved = value;
            }
        }

        public bool PickUpMyDeliveryDeliveryExpectedDoors
        {
            get => _pickUpMyDeliveryToggles.ExpectedDoors;
            set
            {
                _pickUpMyDeliveryToggles.ExpectedDoors = value;
            }
        }

        public bool PickUpMyDeliveryErrorWhileScanning
        {
            get => _pickUpMyDeliveryToggles.ErrorWhileScanning;
            set
            {
                _pickUpMyDeliveryToggles.ErrorWhileScanning = value;
            }
        }

        public bool PickUpMyDeliveryAnyLocksFound
        {
            get => _pickUpMyDeliveryToggles.AnyLocksFound;
            set
            {
                _pickUpMyDeliveryToggles.AnyLocksFound = value;
            }
        }

        public bool PickUpMyDeliveryExpectedLocksFound
        {
            get => _pickUpMyDeliveryToggles.ExpectedLocksFound;
            set
            {
                _pickUpMyDeliveryToggles.ExpectedLocksFound = value;
            }
        }

        public bool PickUpMyDeliveryUnexpectedLocksFound
        {
            get => _pickUpMyDeliveryToggles.UnexpectedLocksFound;
            set
            {
                _pickUpMyDeliveryToggles.UnexpectedLocksFound = value;
            }
        }

        public bool PickUpMyDeliveryErrorOpeningLocker
        {
            get => _pickUpMyDeliveryToggles.ErrorOpeningLocker;
            set
            {
                _pickUpMyDeliveryToggles.ErrorOpeningLocker = value;
            }
        }

        public bool PickUpMyDeliveryAnyLockersOpened
        {
            get => _pickUpMyDeliveryToggles.AnyLockersOpened;
            set
            {
                _pickUpMyDeliveryToggles.AnyLockersOpened = value;
            }
        }

        public bool PickUpMyDeliveryDoorStillOpen
        {
            get => _pickUpMyDeliveryToggles.DoorStillOpen;
            set
            {
                _pickUpMyDeliveryToggles.DoorStillOpen = value;
            }
        }

        public FeatureTogglesViewModel(IReturnsToggles returnsToggles,
                                       IFeatureToggles featureToggles,
                                       IMultiSizeDoorsToggles multiSizeDoorsToggles,
                                       ISettingsService settingsService,
                                       IReopenLockersToggles reopenLockersToggles,
                                       IPickUpMyDeliveryToggles pickUpMyDeliveryToggles,
                                       IAppModeService appModeService,
                                       ILockSimulatorConfigurationService lockSimulatorConfigurationService,
                                       INavigationService navigationService)
        {
            _returnsToggles = returnsToggles;
            _featureToggles = featureToggles;
            _multiSizeDoorsToggles = multiSizeDoorsToggles;
            _reopenDoorsToggles = reopenLockersToggles;
            _pickUpMyDeliveryToggles = pickUpMyDeliveryToggles;
            _appModeService = appModeService;
            _lockSimulatorConfigurationService = lockSimulatorConfigurationService;
            _navigationService = navigationService;

            // The CanExecute predicates read the enabled properties, so the ChangeCanExecute calls
            // in those setters refresh the buttons.
            LockSimulatorOnToggledCommand = CommandFactory.Create(LockSimulatorOnChanged);
            LockConfigChangedCommand = CommandFactory.Create(LockConfigChanged);
            RemoveSelectedConfigurationCommand = CommandFactory.Create(RemoveSelectedConfiguration, ()=>CanRemoveSelectedConfiguration);
            SaveCustomLockersTextCommand = CommandFactory.Create(PromptSaveLockConfiguration, () => LockSimulatorSaveCustomLockersEnabled);
            ClearCustomLockersTextCommand = CommandFactory.Create(ClearCustomLockersText, () => LockSimulatorClearCustomLockersEnabled);
            DisplayLockServerStatusCommand = CommandFactory.Create(DisplayLockServerStatus, () => LockSimulatorDisplayServerStatusButtonEnabled);
            // Toggling any "use control toggles" switch starts the simulator with a null
            // configuration rather than the selected one.
            ReturnsUseControlTogglesToggledCommand = CommandFactory.Create(() => App.StartBleLockSimulator(null));
            MsdUseControlTogglesToggledCommand = CommandFactory.Create(() => App.StartBleLockSimulator(null));
            ReopenUseControlTogglesToggledCommand = CommandFactory.Create(() => App.StartBleLockSimulator(null));
            PickUpMyDeliveryUseControlTogglesToggledCommand = CommandFactory.Create(() => App.StartBleLockSimulator(null));

            ReturnsEnhancementsOnToggledCommand = CommandFactory.Create(UpdateUiForGlobalToggle);
            // settingsService is not kept in a field; the lambda captures it. tea.Value is the
            // switch's new state taken from ToggledEventArgs.
            MsdEnhancementsOnToggledCommand = new AsyncCommand<ToggledEventArgs>(async tea => await ProcessMSDToggle(settingsService, tea.Value));
            PickUpMyDeliveryEnhancementsOnToggledCommand = CommandFactory.Create(UpdateUiForGlobalToggle);

            // The enum names are read once here; they are not refreshed later.
            ReturnsLocksFoundOptions = Enum.GetNames(typeof(LocksFoundResult));
            Configurations = new MvvmHelpers.ObservableRangeCollection<LockSimulatorJsonConfiguration>();
        }

        /// <summary>
        /// Order matters: loading the configurations sets SelectedConfiguration from the stored
        /// Selected flag, and only then can LockConfigChanged apply that selection, start the
        /// simulator and compute the first enabled flags and ExitCommand.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            UpdateDisplayConfigurations();
            LockConfigChanged();
        }

        async Task ProcessMSDToggle(ISettingsService settingsService, bool value)
        {
            // In production mode the setting is left unchanged and the enabled flags are not
            // recomputed.
            if (_appModeService.GetMode() == AppMode.Production)
            {
                App.DoNotifyUser("Cannot change toggle in Prod environment");
                return;
            }

            // A false result from UpdateBoolSetting shows a retry message but still falls through
            // to refresh the UI.
            if (!await settingsService.UpdateBoolSetting(SelfServe.Core.Enums.Setting.MultiSizeDoorsEnhancementsOn, value))
                App.DoNotifyUser("Toggle failed, please, retry");

            UpdateUiForGlobalToggle();
        }

        /// <summary>
        /// Shows the lock listing of the simulator test adapter as a user notification; its command
        /// is enabled only while UseBleLockSimulator is on.
        /// </summary>
        private void DisplayLockServerStatus()
        {
            App.DoNotifyUser(App.TestBleAdapter.TestLocksToString());
        }

        /// <summary>
        /// Clears the selection first so LockConfigChanged takes its null branch and starts the
        /// simulator with no configuration. Emptying the name and the JSON also disables Save and
        /// Clear through their setters.
        /// </summary>
        private void ClearCustomLockersText()
        {
            SelectedConfiguration = null;
            LockConfigurationName = string.Empty;
            LockConfigurationJson = string.Empty;
            LockConfigChanged();
        }

        /// <summary>
        /// Runs as a fire-and-forget command action: it validates, asks before overwriting, and
        /// only then saves.
        /// </summary>
        private async void PromptSaveLockConfiguration()
        {
            try
            {
                // Invalid JSON stops the save with a message. An exception thrown during
                // validation also stops it, and its inner exception's message is shown when one is
                // present, otherwise its own message.
                if (!JsonLockDeserialiser.Valid(LockConfigurationJson))
                {
                    App.DoNotifyUser("Invalid JSON");
                    return;
                }
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    App.DoNotifyUser(e.InnerException.Message);
                    return;
                }

                App.DoNotifyUser(e.Message);
                return;
            }

            // The user is asked only when a configuration with this name already exists; answering
            // No aborts, while Yes or a new name goes on to save.
            if (_lockSimulatorConfigurationService.GetConfiguration(LockConfigurationName) != null && !await _navigationService.MainPage
                    .DisplayAlert("Overwrite config?",
                        $"There is already a config named '{_lockConfigurationName}', do you want to overwrite the config with the new one?",
                        "Yes", "No"))
                        {
                            return;
                        }

            SaveLockConfiguration();
        }

        /// <summary>
        /// Stores the edited name and JSON as a configuration, reloads the list, selects the new
        /// entry and applies it; any exception is reported as a message.
        /// </summary>
        private void SaveLockConfiguration()
        {
            try
            {
                // Marked Selected before storing; the entry is then picked again by name from the
                // reloaded list.
                var config = new LockSimulatorJsonConfiguration
                {
                    Name = LockConfigurationName,
                    JsonConfiguration = LockConfigurationJson,
                    Selected = true
                };

                _lockSimulatorConfigurationService.Store(config);
                UpdateDisplayConfigurations();

                // First throws if no reloaded entry has this name, and the catch below reports
                // that like any other failure. Taking the instance from Configurations keeps
                // SelectedConfiguration one of the listed items.
                SelectedConfiguration = Configurations.First(q => q.Name == config.Name);

                // Applies the new selection: stores it again, starts the simulator with it and
                // refreshes the UI.
                LockConfigChanged();
            }
            catch (Exception e)
            {
                App.DoNotifyUser(e.Message);
                return;
            }
        }

        /// <summary>
        /// After removal the list is reloaded and SelectedConfiguration becomes the remaining
        /// configuration marked Selected, or null; the simulator is not started again here.
        /// </summary>
        private void RemoveSelectedConfiguration()
        {
            _lockSimulatorConfigurationService.Remove(SelectedConfiguration);
            UpdateDisplayConfigurations();
        }

        private void LockConfigChanged()
        {
            // A selected configuration is stored again with Selected set to true; with nothing
            // selected, the service's SetAllNotSelected is called instead.
            if (SelectedConfiguration != null)
            {
                SelectedConfiguration.Selected = true;
                _lockSimulatorConfigurationService.Store(SelectedConfiguration);
            }
            else
            {
                _lockSimulatorConfigurationService.SetAllNotSelected();
            }

            // Runs on every call, even when SelectedConfiguration is null; UpdateUiForGlobalToggle
            // may call it again with the same configuration when Returns control toggles are off.
            App.StartBleLockSimulator(SelectedConfiguration);
            UpdateUiForGlobalToggle();
        }

        /// <summary>
        /// Starts the simulator with no configuration after the on/off switch changes, then
        /// refreshes the flags that depend on UseBleLockSimulator, such as the server status button
        /// and the Returns locks-found choice.
        /// </summary>
        private void LockSimulatorOnChanged()
        {
            App.StartBleLockSimulator(null);
            UpdateUiForGlobalToggle();
        }

        /// <summary>
        /// Derives every *Enabled flag from the current switch values. It also rebuilds ExitCommand
        /// and reloads the editor from SelectedConfiguration, and it runs after master switch
        /// changes, configuration changes and Init.
        /// </summary>
        private void UpdateUiForGlobalToggle()
        {
            // Global for ALL toggles
            MsdUseMsdEnhancementsEnabled = !ReturnsEnhancementsOn;
            // With the assignment above, the two enhancement master switches exclude each other:
            // Returns on disables the multi-size switch, multi-size on disables the Returns
            // switch, and both off leaves both enabled.
            ReturnsUseReturnsEnhancementsEnabled = !MultiSizeDoorsEnhancementsOn;

            // Toggles
            ReturnsUseControlTogglesEnabled = ReturnsEnhancementsOn;
            // Condition switches depend only on UseControlToggles, not on the enhancements master.
            // For example, ReturnsEnhancementsOn false with a stored ReturnsUseControlToggles true
            // leaves the control-toggles switch disabled but the condition switches enabled.
            ReturnsConnectedEnabled = ReturnsUseControlToggles;
            ReturnsSiteDataRetrievedEnabled = ReturnsUseControlToggles;
            ReturnsDoorOpenedEnabled = ReturnsUseControlToggles;
            ReturnsAvailableDoorsAtSiteNotFoundInScanEnabled = ReturnsUseControlToggles;
            ReturnsValidDoorEnabled = ReturnsUseControlToggles;

            // The locks-found choice also needs the BLE simulator: with the simulator off it stays
            // disabled whatever ReturnsUseControlToggles holds.
            if (!_featureToggles.UseBleLockSimulator)
                ReturnsLocksFoundResultEnabled = false;
            else
                ReturnsLocksFoundResultEnabled = ReturnsUseControlToggles;

            // MSD TOGGLE
            MsdUseControlTogglesEnabled = MultiSizeDoorsEnhancementsOn;
            // Multi-size condition switches follow MsdUseControlToggles; the control-toggles
            // switch itself follows the cached multi-size master value.
            MsdBluetoothAvailableEnabled = MsdUseControlToggles;
            MsdErrorWhileScanningEnabled = MsdUseControlToggles;
            MsdAnyLocksFoundEnabled = MsdUseControlToggles;
            MsdAvailableLocksFoundEnabled = MsdUseControlToggles;
            MsdConnectedEnabled = MsdUseControlToggles;
            MsdSiteDataRetrievedEnabled = MsdUseControlToggles;
            MsdDoorOpenedEnabled = MsdUseControlToggles;
            MsdAvailableDoorsAtSiteNotFoundInScanEnabled = MsdUseControlToggles;
            MsdOneOrMorePotentialDoorsEnabled = MsdUseControlToggles;
            MsdDoorStillOpenEnabled = MsdUseControlToggles;
            MsdFirstTimeDoorOpenedEnabled = MsdUseControlToggles;
            MsdFieldCompanyVerifyEnabledEnabled = MsdUseControlToggles;
            MsdSkipConfirmForSameSizeDoorsEnabled = MsdUseControlToggles;

            // Reopen TOGGLES
            ReopenUseControlTogglesEnabled = true;
            // Reopen has no enhancements master here, so the line above always enables its
            // control-toggles switch, and only the condition switches vary.
            ReopenBluetoothAvailableEnabled = ReopenUseControlToggles;
            ReopenErrorWhileScanningEnabled = ReopenUseControlToggles;
            ReopenAnyLocksFoundEnabled = ReopenUseControlToggles;
            ReopenDynamicLocksFoundEnabled = ReopenUseControlToggles;
            ReopenErrorOpeningLockerEnabled = ReopenUseControlToggles;
            ReopenAnyLockersReopenedEnabled = ReopenUseControlToggles;
            ReopenDoorStillOpenEnabled = ReopenUseControlToggles;

            // PickUpMyDelivery Toggles
            PickUpMyDeliveryUseControlTogglesEnabled = PickUpMyDeliveryEnhancementsOn;
            // Pick up my delivery condition switches follow its UseControlToggles value.
            PickUpMyDeliveryBluetoothAvailableEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryDataConnectedEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryDeliveryItemDataRetrievedEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryExpectedDoorsEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryErrorWhileScanningEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryAnyLocksFoundEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryExpectedLocksFoundEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryUnexpectedLocksFoundEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryErrorOpeningLockerEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryAnyLockersOpenedEnabled = PickUpMyDeliveryUseControlToggles;
            PickUpMyDeliveryDoorStillOpenEnabled = PickUpMyDeliveryUseControlToggles;

            // A new ExitCommand is built on each refresh; it pops navigation back to the root
            // page.
            ExitCommand = CommandFactory.Create(() => { _navigationService.PopToRoot(); });

            // The true assigned here is recomputed at once, because the LockConfigurationName
            // setter on the next line calls UpdateLockSimulatorSaveCustomLockersEnabled.
            LockSimulatorSaveCustomLockersEnabled = true;
            // Loads the editor from the selected configuration, or empties it when none is
            // selected. This replaces any unsaved text, so toggling a master switch while editing
            // discards typed JSON.
            LockConfigurationName = SelectedConfiguration?.Name ?? string.Empty;
            LockConfigurationJson = SelectedConfiguration?.JsonConfiguration ?? string.Empty;
            LockSimulatorDisplayServerStatusButtonEnabled = _featureToggles.UseBleLockSimulator;

            // While Returns control toggles are off, each refresh starts the simulator with the
            // selected configuration.
            if (!ReturnsUseControlToggles)
                App.StartBleLockSimulator(SelectedConfiguration);
        }

        /// <summary>
        /// Reloads Configurations from the service and sets SelectedConfiguration to the stored
        /// entry marked Selected.
        /// </summary>
        void UpdateDisplayConfigurations()
        {
            // The ordered query is deferred: ReplaceRange and SingleOrDefault each enumerate it,
            // so the sort runs twice.
            var configurations = _lockSimulatorConfigurationService.GetConfigurations()
                                                                     .OrderBy(q => q.Name);
            Configurations.ReplaceRange(configurations);
            // SingleOrDefault yields null when no configuration is marked Selected and throws
            // InvalidOperationException when more than one is.
            var config = configurations.SingleOrDefault(x => x.Selected);
            SelectedConfiguration = config;
        }

        /// <summary>
        /// Recomputes the Save and Clear flags from the current name and JSON text.
        /// </summary>
        void UpdateLockSimulatorSaveCustomLockersEnabled()
        {
            var isLockConfigNameEntered = !string.IsNullOrWhiteSpace(_lockConfigurationName);
            // Reads the stored JSON text directly, which is after curly-quote replacement.
            var isJsonLockConfigEntered = !string.IsNullOrWhiteSpace(_featureToggles.CustomLockersText);
            // Save needs both a name and JSON, while Clear needs either one. For example, a name
            // of "Lab" with empty JSON enables Clear only. Whitespace-only values count as empty.
            LockSimulatorSaveCustomLockersEnabled = isLockConfigNameEntered && isJsonLockConfigEntered;
            LockSimulatorClearCustomLockersEnabled = isLockConfigNameEntered || isJsonLockConfigEntered;
        }
    }
}
