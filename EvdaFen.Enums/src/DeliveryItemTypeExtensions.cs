/*
 * Converts a DeliveryItemType into its PackageBarcodeType through one switch, with an obsolete
 * alias that forwards to it. The reverse conversion is
 * PackageBarcodeTypeExtensions.AsDeliveryItemType, and every case here comes back unchanged
 * through it, since each target has its own case there. A value without a case, Unknown included,
 * throws InvalidOperationException instead of returning a default.
 */
using System;

namespace EvdaFen.Enums
{
    public static class DeliveryItemTypeExtensions
    {
        /// <summary>
        /// The receiver type differs from PackageBarcodeTypeExtensions.AsDeliveryItemType, so the
        /// compiler chooses by the type being extended; this one returns the same value and throws
        /// the same exceptions as AsPackageBarcodeType.
        /// </summary>
        [Obsolete("Use DeliveryItemType.AsPackageBarcodeType() extension method instead (this one is incorrectly named).")]
        public static PackageBarcodeType AsDeliveryItemType(this DeliveryItemType dit)
        {
            return dit.AsPackageBarcodeType();
        }

        /// <summary>
        /// Maps each known item type to exactly one barcode type. Reservation maps to
        /// FieldSupportEvdaFen2Box, not to a consumer type. The reverse mapping is many-to-one, so
        /// going to PackageBarcodeType and back can change nothing, but going back and forth from
        /// the barcode side can.
        /// </summary>
        public static PackageBarcodeType AsPackageBarcodeType(this DeliveryItemType dit)
        {
            // A new DeliveryItemType member needs a case here, or the default branch throws for it
            // at run time, plus a case in PackageBarcodeTypeExtensions.AsDeliveryItemType to keep
            // the round trip.
            switch(dit)
            {
                case DeliveryItemType.Delivery:
                    return PackageBarcodeType.FieldSupportDelivery;

                case DeliveryItemType.Return:
                    return PackageBarcodeType.FieldSupportReturn;

                case DeliveryItemType.TrackedReturn:
                    return PackageBarcodeType.FieldSupportTrackedReturn;

                case DeliveryItemType.Reservation:
                    return PackageBarcodeType.FieldSupportEvdaFen2Box;

                case DeliveryItemType.UnallocatedJobDelivery:
                    return PackageBarcodeType.FieldSupportUnallocatedJobDelivery;

                case DeliveryItemType.TeamDelivery:
                    return PackageBarcodeType.FieldSupportTeamDelivery;

                case DeliveryItemType.DeliveryToStrategicEngineer:
                    return PackageBarcodeType.FieldSupportDeliveryToStrategicEngineer;

                case DeliveryItemType.TimedDelivery:
                    return PackageBarcodeType.FieldSupportTimedDelivery;

                case DeliveryItemType.InBoot:
                    return PackageBarcodeType.FieldSupportInBootDelivery;

                // From the barcode side the trip loses detail:
                // FieldSupportSamedayEngineerCollectDelivery maps to SeldavanWmsSameDay, which
                // comes back here as FieldSupportSameDayToSiteDelivery.
                case DeliveryItemType.SeldavanWmsSameDay:
                    return PackageBarcodeType.FieldSupportSameDayToSiteDelivery;

                // Likewise, FieldSupportNextDayToSiteUnallocatedJobDelivery becomes
                // SeldavanWmsNextDayToSite and then FieldSupportNextDayToSiteDelivery.
                case DeliveryItemType.SeldavanWmsNextDayToSite:
                    return PackageBarcodeType.FieldSupportNextDayToSiteDelivery;

                case DeliveryItemType.ConsumerDelivery:
                    return PackageBarcodeType.ConsumerDelivery;

                case DeliveryItemType.ConsumerReturn:
                    return PackageBarcodeType.ConsumerReturn;

                case DeliveryItemType.OversizeFreight:
                    return PackageBarcodeType.FieldSupportOversizeFreight;

                // ConsumerEvdaFen2BoxWithReservation also maps to ConsumerBox2Box on the way in,
                // but on the way out this case gives ConsumerBox2Box.
                case DeliveryItemType.ConsumerBox2Box:
                    return PackageBarcodeType.ConsumerBox2Box;

                case DeliveryItemType.TrunkImmediateDelivery:
                    return PackageBarcodeType.FieldSupportTrunkImmediateDelivery;

                case DeliveryItemType.ReturnContainer:
                    return PackageBarcodeType.ReturnContainer;

                // Unknown throws with its own message, set apart from the default branch's, though
                // both throw the same exception type.
                case DeliveryItemType.Unknown:
                    throw new InvalidOperationException("PackageBarcodeType does not have an equivalent for DeliveryItemType.Unknown");

                // Reached by any other value, such as an int cast to DeliveryItemType that names
                // no member.
                default:
                    throw new InvalidOperationException("Unrecognised DeliveryItemType value.");

            }
        }
    }
}
