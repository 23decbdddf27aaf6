/*
 * Turns the pick-up manager's door options into header-grouped, Id-ordered lists for display, and
 * derives flags saying whether rented doors, delivery doors or neither were found. Init builds
 * DoorOptionsGrouped, whose setter computes RentedDoorsFound. It then reads the delivery flag from
 * the manager's locks, and only after both are set does it compute the combined no-doors flag. The
 * open-lockers command hands its work to the manager.
 */
namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using EvdaFen.AppLockAccess;
    using EvdaFen.SelfServe.App.Controls;
    using EvdaFen.SelfServe.App.Features.Dynamic;
    using Xamarin.CommunityToolkit.ObjectModel;
#pragma warning disable RCS1006 // The 'alias' should be renamed
    using Locker = EvdaFen.SelfServe.App.Common.Core.Locks;
#pragma warning restore RCS1006 // The 'alias' should be renamed

    /// <summary>
    /// Displays lockers.
    /// </summary>
    public class LockersFoundPageViewModel : PickUpMyDeliveryViewModelBase
    {
        private ICommand _openLockersCommand;
        private ObservableCollection<Grouping<string, DoorMultiStageSelectLabelOption>> _doorOptionsGrouped;
        private bool _rentedDoorsFound;
        private bool _deliveryDoorFound;
        /// <summary>
        /// True only when neither rented nor delivery doors were found; it is set in Init and used
        /// there for logging.
        /// </summary>
        private bool NoDoorsDetected;

        private static string ClassName => "[LockersFoundPageViewModel]";

        /// <summary>
        /// Gets or sets the open Lockers command.
        /// </summary>
        public ICommand OpenLockersCommand
        {
            get
            {
                return _openLockersCommand;
            }

            set
            {
                SetProperty(ref _openLockersCommand, value);
            }
        }

        /// <summary>
        /// Gets or sets a list of grouped door options.
        /// </summary>
        public ObservableCollection<Grouping<string, DoorMultiStageSelectLabelOption>> DoorOptionsGrouped
        {
            get
            {
                return _doorOptionsGrouped;
            }

            set
            {
                SetProperty(ref _doorOptionsGrouped, value);
                // Any group means at least one rented door option exists, so every assignment here
                // refreshes the rented flag along with the list.
                RentedDoorsFound = DoorOptionsGrouped.Any();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the rented doors list and title.
        /// </summary>
        public bool RentedDoorsFound
        {
            get
            {
                return _rentedDoorsFound;
            }

            set
            {
                SetProperty(ref _rentedDoorsFound, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the Door options - deliverydoor doors list and title.
        /// </summary>
        public bool DeliveryDoorFound
        {
            get
            {
                return _deliveryDoorFound;
            }

            set
            {
                SetProperty(ref _deliveryDoorFound, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LockersFoundPageViewModel"/> class.
        /// </summary>
        public LockersFoundPageViewModel()
        {
            // Opening the lockers is delegated entirely to the manager.
            OpenLockersCommand = CommandFactory.Create(() => PickUpMyDeliveryManager.OpenLockersAsync());
            PageHeaderText = Resources.PickUpMyDelivery_LockersFound;
            PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
        }

        /// <inheritdoc/>
        public override void Init(object initData)
        {
            var CLASS_METHOD = ClassName + ".[Init]";
            base.Init(initData);

            // Sorting by Id before grouping keeps each group's options in Id order, because
            // GroupBy preserves source order within a group; the groups are then ordered by
            // header. For example, options Id 3 header B, Id 1 header A and Id 2 header B give A:
            // [1], B: [2, 3].
            var groupOptions =
                PickUpMyDeliveryManager.DoorOptions.OrderBy(doorOpt => doorOpt.Id)
                .GroupBy(doorOpt => doorOpt.GroupHeader)
                .OrderBy(doorGroup => doorGroup.Key)
                .Select(doorGroup => new Grouping<string, DoorMultiStageSelectLabelOption>(doorGroup.Key, doorGroup));

            // Assigning through the property rather than the field also sets RentedDoorsFound.
            DoorOptionsGrouped = new ObservableCollection<Grouping<string, DoorMultiStageSelectLabelOption>>(groupOptions);

            UpdateDynamicDoorFoundFlags();
            // Must follow both the list assignment and the delivery flag update, because it
            // combines their results.
            UpdateDoorFoundFlag();

            Logger.LogDebug($"{CLASS_METHOD} - RentedDoorsFound [{RentedDoorsFound}]");
            // When Locks is null, the count prints as empty.
            Logger.LogDebug($"{CLASS_METHOD} - ContainsDeliveryDoorFound [{DeliveryDoorFound}]/[{PickUpMyDeliveryManager.Locks?.ContainsDelivery.Count}]");
            Logger.LogDebug($"{CLASS_METHOD} - NoDoorsDetected [{NoDoorsDetected}]");
        }

        /// <summary>
        /// updates the door types Found flags.
        /// </summary>
        protected virtual void UpdateDynamicDoorFoundFlags()
        {
            // A null Locks counts as no delivery doors; derived classes may override this method
            // to set further door flags.
            DeliveryDoorFound = PickUpMyDeliveryManager.Locks?.ContainsDelivery.Any() ?? false;
        }

        private void UpdateDoorFoundFlag()
        {
            // With no groups and one delivery lock, RentedDoorsFound is false and
            // DeliveryDoorFound is true, so this is false.
            NoDoorsDetected = !RentedDoorsFound && !DeliveryDoorFound;
        }
    }
}
