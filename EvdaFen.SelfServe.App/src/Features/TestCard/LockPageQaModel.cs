/*
 * Lets a user fire single lock operations at one lock and watch their progress as text. The
 * constructor binds each command to a private handler, but the handlers only work after Init has
 * received a ManagerAndLock. Init takes the lock manager and extended lock info from it,
 * subscribes to status events, works out the capability flags and loads engineer and free-door
 * secondary keys from storage. Most handlers build a fresh UKLockOperations from the lock's
 * controller and encryption keys plus the currently selected secondary keys. They then hand the
 * resulting request to the lock manager, whose status events overwrite Status.
 */
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Events;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Storage;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.ViewModels;
using Humanizer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public class LockPageQaModel : SecureViewModelBase
    {
        /// <summary>
        /// Kept from the constructor and read only in Init, where it backs the SecondaryKeyStore.
        /// </summary>
        private IStorage _storage;
        /// <summary>
        /// Null until Init receives a ManagerAndLock; every handler calls ExecuteLockOperation on
        /// it, so Init must run before any command.
        /// </summary>
        private ILockManagerEventWrapper _lockManager;
        /// <summary>
        /// Supplies the lock id, capabilities and the controller and encryption keys that every
        /// handler reads.
        /// </summary>
        private ExtendedLockInfo _eli;

        private bool _hasV2;
        private bool _hasEncryptionKey;

        private SecondaryKeyStore secondaryKeyStore;
        /// <summary>
        /// Filled in Init from the key store, in the order the store returns them; these arrays
        /// stay null before Init.
        /// </summary>
        private SecondaryKey[] engineerKeys;
        private SecondaryKey[] freeDoorKeys;

        /// <summary>
        /// Must index a real entry of engineerKeys. SelectedEngineerKey indexes the array directly,
        /// so an out-of-range value, or any value while the array is empty, throws when a handler
        /// reads the key.
        /// </summary>
        private int selectedEngineerNameIndex;
        private int selectedFreeDoorKeyIndex;

        /// <summary>
        /// Holds only the latest status line; each accepted event replaces it.
        /// </summary>
        private string _status;

        /// <summary>
        /// Each command property is assigned once in the constructor, and each binds to the private
        /// handler of the same name.
        /// </summary>
        private ICommand _openLockEngineerKeyCommand;
        public ICommand OpenLockEngineerKeyCommand
        {
            get => _openLockEngineerKeyCommand;
            set => SetProperty(ref _openLockEngineerKeyCommand, value);
        }

        private ICommand _openLockFreeDoorKeyCommand;
        public ICommand OpenLockFreeDoorKeyCommand
        {
            get => _openLockFreeDoorKeyCommand;
            set => SetProperty(ref _openLockFreeDoorKeyCommand, value);
        }

        private ICommand _initDoorSmallCommand;
        public ICommand InitDoorSmallCommand
        {
            get => _initDoorSmallCommand;
            set => SetProperty(ref _initDoorSmallCommand, value);
        }

        private ICommand _initDoorLargeCommand;
        public ICommand InitDoorLargeCommand
        {
            get => _initDoorLargeCommand;
            set => SetProperty(ref _initDoorLargeCommand, value);
        }

        private ICommand _driverDeliverGroup1Command;
        public ICommand DriverDeliverGroup1Command
        {
            get => _driverDeliverGroup1Command;
            set => SetProperty(ref _driverDeliverGroup1Command, value);
        }

        private ICommand _driverDeliverGroup7Command;
        public ICommand DriverDeliverGroup7Command
        {
            get => _driverDeliverGroup7Command;
            set => SetProperty(ref _driverDeliverGroup7Command, value);
        }

        private ICommand _driverUndoDeliveryCommand;
        public ICommand DriverUndoDeliveryCommand
        {
            get => _driverUndoDeliveryCommand;
            set => SetProperty(ref _driverUndoDeliveryCommand, value);
        }

        private ICommand _driverUndoCollectCommand;
        public ICommand DriverUndoCollectCommand
        {
            get => _driverUndoCollectCommand;
            set => SetProperty(ref _driverUndoCollectCommand, value);
        }

        private ICommand _driverCollectReturnCommand;
        public ICommand DriverCollectReturnCommand
        {
            get => _driverCollectReturnCommand;
            set => SetProperty(ref _driverCollectReturnCommand, value);
        }

        private ICommand _resetAppLockCommand;
        public ICommand ResetAppLockCommand
        {
            get => _resetAppLockCommand;
            set => SetProperty(ref _resetAppLockCommand, value);
        }

        private ICommand _driverDeliverWithCodeCommand;
        public ICommand DriverDeliverWithCodeCommand
        {
            get => _driverDeliverWithCodeCommand;
            set => SetProperty(ref _driverDeliverWithCodeCommand, value);
        }

        private ICommand _driverCollectWithCodeCommand;
        public ICommand DriverCollectWithCodeCommand
        {
            get => _driverCollectWithCodeCommand;
            set => SetProperty(ref _driverCollectWithCodeCommand, value);
        }

        /// <summary>
        /// Builds a new list on every read in array order, so the name at position i belongs to the
        /// key that index i selects. Reading it before Init throws because the array is still null.
        /// </summary>
        public IList<string> EngineerKeys => engineerKeys.Select(x => x.Name).ToList();
        public IList<string> FreeDoorKeys => freeDoorKeys.Select(x => x.Name).ToList();

        /// <summary>
        /// Example: with engineer keys named A and B and SelectedEngineerNameIndex 1, this returns
        /// the key named B.
        /// </summary>
        public SecondaryKey SelectedEngineerKey => engineerKeys[selectedEngineerNameIndex];
        public SecondaryKey SelectedFreeDoorKey => freeDoorKeys[selectedFreeDoorKeyIndex];

        /// <summary>
        /// True only when the lock reports both UKWriteCapable and EncryptionKey, set once in Init.
        /// </summary>
        public bool HasV2
        {
            get => _hasV2;
            set => SetProperty(ref _hasV2, value);
        }

        /// <summary>
        /// Requires HasV2 as well as a stored encryption key that is not blank.
        /// </summary>
        public bool HasEncryptionKey
        {
            get => _hasEncryptionKey;
            set => SetProperty(ref _hasEncryptionKey, value);
        }

        public int SelectedEngineerNameIndex
        {
            get => selectedEngineerNameIndex;
            set => SetProperty(ref selectedEngineerNameIndex, value);
        }

        public int SelectedFreeDoorKeyIndex
        {
            get => selectedFreeDoorKeyIndex;
            set => SetProperty(ref selectedFreeDoorKeyIndex, value);
        }

        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public LockPageQaModel(IStorage storage)
        {
            _storage = storage;

            OpenLockEngineerKeyCommand = CommandFactory.Create(OpenLockEngineerKey);
            OpenLockFreeDoorKeyCommand = CommandFactory.Create(OpenLockFreeDoorKey);
            InitDoorSmallCommand = CommandFactory.Create(InitDoorSmall);
            InitDoorLargeCommand = CommandFactory.Create(InitDoorLarge);
            DriverDeliverGroup1Command = CommandFactory.Create(DriverDeliverGroup1);
            DriverDeliverGroup7Command = CommandFactory.Create(DriverDeliverGroup7);
            DriverUndoDeliveryCommand = CommandFactory.Create(DriverUndoDelivery);
            DriverUndoCollectCommand = CommandFactory.Create(DriverUndoCollect);
            DriverCollectReturnCommand = CommandFactory.Create(DriverCollectReturn);
            ResetAppLockCommand = CommandFactory.Create(ResetAppLock);
            DriverDeliverWithCodeCommand = CommandFactory.Create(DriverDeliverWithCode);
            DriverCollectWithCodeCommand = CommandFactory.Create(DriverCollectWithCode);
        }

        /// <summary>
        /// The base class calls this with navigation data; it is the only place lock state is set
        /// up.
        /// </summary>
        public override void Init(object initData)
        {
            // Any other data returns early and leaves the manager, lock info and key arrays null.
            if (!(initData is ManagerAndLock))
                return;

            var managerAndLock = (ManagerAndLock)initData;
            _lockManager = managerAndLock.LockManager;
            _lockManager.OnLockStatus += LockManager_OnLockStatus;
            _eli = managerAndLock.ELI;

            LockCapabilities[] possibleKeypadCapabilities = { LockCapabilities.UKWriteCapable, LockCapabilities.EncryptionKey };
            // Both capabilities must be present: a lock reporting only EncryptionKey gives false.
            HasV2 = possibleKeypadCapabilities.All(x => _eli.LockInfo.LockCapabilities.Contains(x));
            // The null-conditional reads treat missing lock info or missing keys as no encryption
            // key, and HasV2 false short-circuits the check.
            HasEncryptionKey = HasV2 && !string.IsNullOrWhiteSpace(_eli?.Keys?.EncryptionKey);

            // Keys are read once here; keys added to storage later appear only after Init runs
            // again.
            secondaryKeyStore = new SecondaryKeyStore(_storage);
            engineerKeys = secondaryKeyStore.Get(SecondaryKeyType.Engineer).ToArray();
            freeDoorKeys = secondaryKeyStore.Get(SecondaryKeyType.FreeDoor).ToArray();
        }

        /// <summary>
        /// Drops two kinds of "Sending Command" messages. At UserOSAction only an exact match is
        /// dropped, while at Sending any message starting with that text is dropped, such as
        /// "Sending Command 2". Everything else reaches Status.
        /// </summary>
        private void LockManager_OnLockStatus(object sender, LockStatusEventArgs e)
        {
            if (e.LockStep == LockStep.UserOSAction && e.Message == "Sending Command")
                return;

            if (e.LockStep == LockStep.Sending && e.Message.StartsWith("Sending Command"))
                return;

            // Joins operation, step and message with " - " into one line.
            Status = $"{e.LockOperation} - {e.LockStep} - {e.Message}";
        }

        /// <summary>
        /// Opens the lock with the engineer key at SelectedEngineerNameIndex; the other request
        /// arguments are passed as fixed values.
        /// </summary>
        private void OpenLockEngineerKey()
        {
            var key = SelectedEngineerKey.Key;
            var request = new LockOpenRequest(_eli.LockInfo.Id, 0, 0, key, int.MaxValue);
            _lockManager.ExecuteLockOperation(request);
        }

        /// <summary>
        /// Same as the engineer open, but with the key at SelectedFreeDoorKeyIndex.
        /// </summary>
        private void OpenLockFreeDoorKey()
        {
            var key = SelectedFreeDoorKey.Key;
            var request = new LockOpenRequest(_eli.LockInfo.Id, 0, 0, key, int.MaxValue);
            _lockManager.ExecuteLockOperation(request);
        }

        /// <summary>
        /// Reads both selected keys, so engineer and free-door lists each need a valid selection
        /// even for a door init. A new calculator is built per call, so no state carries over
        /// between commands.
        /// </summary>
        private void InitDoorSmall()
        {
            var calc = new UKLockOperations(_eli.LockInfo, _eli.Keys.ControllerKey,
                _eli.Keys.EncryptionKey, SelectedFreeDoorKey.Key, SelectedEngineerKey.Key);
            var request = calc.DynamicInit(DoorSize.Small, DynamicState.AvailableForDynamic);
            _lockManager.ExecuteLockOperation(request);
        }

        /// <summary>
        /// Differs from InitDoorSmall only by DoorSize.Large.
        /// </summary>
        private void InitDoorLarge()
        {
            var calc = new UKLockOperations(_eli.LockInfo, _eli.Keys.ControllerKey,
                _eli.Keys.EncryptionKey, SelectedFreeDoorKey.Key, SelectedEngineerKey.Key);
            var request = calc.DynamicInit(DoorSize.Large, DynamicState.AvailableForDynamic);
            _lockManager.ExecuteLockOperation(request);
        }

        /// <summary>
        /// Builds a driver delivery for group 1 with the flag set to true; the calculator is built
        /// the same way as for door init.
        /// </summary>
        private void DriverDeliverGroup1()
        {
            var calc = new UKLockOperations(_eli.LockInfo, _eli.Keys.ControllerKey,
                _eli.Keys.EncryptionKey, SelectedFreeDoorKey.Key, SelectedEngineerKey.Key);
            var request = calc.DriverDeliver(1, true);
            _lockManager.ExecuteLockOperation(request);
        }

        /// <summary>
        /// Same delivery request as group 1, but for group 7.
        /// </summary>
        private void DriverDeliverGroup7()
        {
            var calc = new UKLockOperations(_eli.LockInfo, _eli.Keys.ControllerKey,
                _eli.Keys.EncryptionKey, SelectedFreeDoorKey.Key, SelectedEngineerKey.Key);
            var request = calc.DriverDeliver(7, true);
            _lockManager.ExecuteLockOperation(request);
        }

        /// <summary>
        /// Asks the calculator for an undo-delivery request using the same key inputs as the other
        /// driver commands.
        /// </summary>
        private void DriverUndoDelivery()
        {
            var calc = new UKLockOperations(_eli.LockInfo, _eli.Keys.ControllerKey,
                _eli.Keys.EncryptionKey, SelectedFreeDoorKey.Key, SelectedEngineerKey.Key);
            var request = calc.DriverUndoDelivery();
            _lockManager.ExecuteLockOperation(request);
        }

        /// <summary>
        /// Asks the calculator for an undo-collect request using the same key inputs.
        /// </summary>
        private void DriverUndoCollect()
        {
            var calc = new UKLockOperations(_eli.LockInfo, _eli.Keys.ControllerKey,
                _eli.Keys.EncryptionKey, SelectedFreeDoorKey.Key, SelectedEngineerKey.Key);
            var request = calc.DriverUndoCollect();
            _lockManager.ExecuteLockOperation(request);
        }

        /// <summary>
        /// Asks the calculator for a collect-return request using the same key inputs.
        /// </summary>
        private void DriverCollectReturn()
        {
            var calc = new UKLockOperations(_eli.LockInfo, _eli.Keys.ControllerKey,
                _eli.Keys.EncryptionKey, SelectedFreeDoorKey.Key, SelectedEngineerKey.Key);
            var request = calc.DriverCollectReturn();
            _lockManager.ExecuteLockOperation(request);
        }

        /// <summary>
        /// Uses only the controller key and no selected secondary keys, so it works even when both
        /// key lists are empty. It passes _eli.Id here, where the open requests pass
        /// _eli.LockInfo.Id.
        /// </summary>
        private void ResetAppLock()
        {
            // One request both clears the lock's custom data and removes all its secondary keys,
            // in the order the builder calls are chained.
            var request = new CustomOperationBuilder(_eli.Id, 0, _eli.Keys.ControllerKey)
                .WithClearCustomData(_eli.LockInfo)
                .WithRemoveAllSecondaryKeys()
                .Build();

            _lockManager.ExecuteLockOperation(request);
        }

        private void DriverDeliverWithCode()
        {

        }

        private void DriverCollectWithCode()
        {

        }
    }
}
