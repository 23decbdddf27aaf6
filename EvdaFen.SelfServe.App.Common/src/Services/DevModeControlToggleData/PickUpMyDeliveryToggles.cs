/*
 * Developer-mode switches for the pick-up-my-delivery flow, each stored as a toggle named after
 * its property. Two master switches gate all the others. In Production mode both masters read
 * false whatever is stored. UseControlToggles also requires PickUpMyDeliveryEnhancementsOn to be
 * true. Every other getter goes through the overridden GetValue, so it reads true only when
 * UseControlToggles is true and its own stored value is true. For example, outside Production,
 * with both masters and BluetoothAvailable stored true, BluetoothAvailable reads true. If the
 * enhancements toggle is stored false, BluetoothAvailable reads false even though its own stored
 * value is true. Setters write the raw value in any mode.
 */
using System.Runtime.CompilerServices;
using System.Text;
using EvdaFen.SelfServe.App.Common.Enums;

namespace EvdaFen.SelfServe.App.Common.Services.DevModeControlToggleData
{
    public class PickUpMyDeliveryToggles : DevModeControlToggleBase, IPickUpMyDeliveryToggles
    {
        private readonly IAppModeService _appModeService;
        
        public PickUpMyDeliveryToggles( IDevModeControlToggleStore devModeControlToggleStore, IAppModeService appModeService ) : base( devModeControlToggleStore, DevModeControlToggleCategory.PickUpMyDelivery )
        {
            _appModeService = appModeService;
        }

        /// <summary>
        /// The caller's property name is filled in at its call site and passed on unchanged.
        /// UseControlToggles is checked first, so the stored value is not looked up when the gate
        /// is closed.
        /// </summary>
        protected override bool GetValue( [CallerMemberName] string name = "" )
        {
            return UseControlToggles && base.GetValue( name );
        }
        
        public bool PickUpMyDeliveryEnhancementsOn
        {
            // This calls base.GetValue directly, because the overridden GetValue would ask
            // UseControlToggles, and that getter reads this property again, which would recurse
            // without end.
            get => _appModeService.GetMode() == AppMode.Production
                ? false
                : base.GetValue();
            // The setter stores the value even in Production mode, but the getter keeps returning
            // false there.
            set => UpdateToggle( value );
        }
        
        public bool UseControlToggles
        {
            // This also bypasses the override for the same reason. It first asks the enhancements
            // toggle and then looks up its own stored value under the name UseControlToggles.
            get => _appModeService.GetMode() == AppMode.Production
                ? false
                : PickUpMyDeliveryEnhancementsOn && base.GetValue();
            set => UpdateToggle( value );
        }
        
        public bool BluetoothAvailable
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool DataConnected
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool DeliveryItemDataRetrieved
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool ExpectedDoors
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool ErrorWhileScanning
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool AnyLocksFound
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool ExpectedLocksFound
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool UnexpectedLocksFound
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool ErrorOpeningLocker
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool AnyLockersOpened
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        public bool DoorStillOpen
        {
            get => GetValue();
            set => UpdateToggle( value );
        }
        
        /// <summary>
        /// Each line reads the value through its getter, so the output shows the gated values
        /// rather than the stored ones; in Production mode every entry prints False.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine( "CollectionsToggles:" );
            sb.AppendLine( $"{nameof(PickUpMyDeliveryEnhancementsOn)} = [{PickUpMyDeliveryEnhancementsOn}]" );
            sb.AppendLine( $"{nameof(UseControlToggles)} = [{UseControlToggles}]" );
            sb.AppendLine( $"{nameof(BluetoothAvailable)} = [{BluetoothAvailable}]" );
            sb.AppendLine( $"{nameof(DataConnected)} = [{DataConnected}]" );
            sb.AppendLine( $"{nameof(DeliveryItemDataRetrieved)} = [{DeliveryItemDataRetrieved}]" );
            sb.AppendLine( $"{nameof(ExpectedDoors)} = [{ExpectedDoors}]" );
            sb.AppendLine( $"{nameof(ErrorWhileScanning)} = [{ErrorWhileScanning}]" );
            sb.AppendLine( $"{nameof(AnyLocksFound)} = [{AnyLocksFound}]" );
            sb.AppendLine( $"{nameof(ExpectedLocksFound)} = [{ExpectedLocksFound}]" );
            sb.AppendLine( $"{nameof(UnexpectedLocksFound)} = [{UnexpectedLocksFound}]" );
            sb.AppendLine( $"{nameof(ErrorOpeningLocker)} = [{ErrorOpeningLocker}]" );
            sb.AppendLine( $"{nameof(AnyLockersOpened)} = [{AnyLockersOpened}]" );
            sb.AppendLine( $"{nameof(DoorStillOpen)} = [{DoorStillOpen}]" );

            return sb.ToString();
        }
    }
}
