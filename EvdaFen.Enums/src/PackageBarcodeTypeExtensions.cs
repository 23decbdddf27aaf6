/*
 * Converts a PackageBarcodeType into other enums: two obsolete methods split its integer by tens,
 * and AsDeliveryItemType maps it through a switch. That switch is many-to-one, so several barcode
 * types share one DeliveryItemType and can't be told apart after the conversion.
 */
using System;

namespace EvdaFen.Enums
{
    public static class PackageBarcodeTypeExtensions
    {
        [Obsolete("Use PackageBarcodeType as a whole, as not all combinations of BarcodeBaseType and DeliveryBarcodeType are actually valid.")]
        public static BarcodeBaseType AsBarcodeBaseType(this PackageBarcodeType pbt)
        {
            // Integer division by 10 keeps the tens digit and up, so a value of 23 gives 2. The
            // cast isn't checked, so a quotient that no member names passes through as an unnamed
            // value.
            return (BarcodeBaseType)((int)pbt / 10);
        }

        [Obsolete("Use PackageBarcodeType as a whole, as not all combinations of BarcodeBaseType and DeliveryBarcodeType are actually valid.")]
        public static DeliveryBarcodeType AsDeliveryBarcodeType(this PackageBarcodeType pbt)
        {
            // The remainder keeps the last digit, so 23 gives 3. For a negative value C# keeps the
            // sign, so -1 gives -1 here and 0 from AsBarcodeBaseType.
            return (DeliveryBarcodeType)((int)pbt % 10);
        }

        public static DeliveryItemType AsDeliveryItemType(this PackageBarcodeType pbt)
        {
            // Each barcode type listed maps to one item type; any value not listed reaches the
            // default branch and throws.
            switch(pbt)
            {
                case PackageBarcodeType.ConsumerDelivery:
                    return DeliveryItemType.ConsumerDelivery;

                case PackageBarcodeType.ConsumerReturn:
                    return DeliveryItemType.ConsumerReturn;

                case PackageBarcodeType.ConsumerBox2Box:
                // The reservation variant loses its reservation here: converting back with
                // AsPackageBarcodeType gives plain ConsumerBox2Box.
                case PackageBarcodeType.ConsumerEvdaFen2BoxWithReservation:
                    return DeliveryItemType.ConsumerBox2Box;

                case PackageBarcodeType.FieldSupportDelivery:
                    return DeliveryItemType.Delivery;

                case PackageBarcodeType.FieldSupportReturn:
                    return DeliveryItemType.Return;

                case PackageBarcodeType.FieldSupportTrackedReturn:
                    return DeliveryItemType.TrackedReturn;

                case PackageBarcodeType.FieldSupportEvdaFen2Box:
                    return DeliveryItemType.Reservation;

                case PackageBarcodeType.FieldSupportUnallocatedJobDelivery:
                    return DeliveryItemType.UnallocatedJobDelivery;

                case PackageBarcodeType.FieldSupportTeamDelivery:
                    return DeliveryItemType.TeamDelivery;

                case PackageBarcodeType.FieldSupportDeliveryToStrategicEngineer:
                    return DeliveryItemType.DeliveryToStrategicEngineer;

                case PackageBarcodeType.FieldSupportTimedDelivery:
                    return DeliveryItemType.TimedDelivery;

                case PackageBarcodeType.FieldSupportInBootDelivery:
                    return DeliveryItemType.InBoot;

                case PackageBarcodeType.FieldSupportOversizeFreight:
                    return DeliveryItemType.OversizeFreight;

                case PackageBarcodeType.FieldSupportSameDayToSiteDelivery:
                // The three same-day barcode types collapse into one item type, and the way back
                // yields only FieldSupportSameDayToSiteDelivery.
                case PackageBarcodeType.FieldSupportSamedayEngineerCollectDelivery:
                case PackageBarcodeType.FieldSupportUnallocatedJobEngineerCollectDelivery:
                    return DeliveryItemType.SeldavanWmsSameDay;

                case PackageBarcodeType.FieldSupportNextDayToSiteDelivery:
                // The three next-day types collapse the same way, and the way back yields only
                // FieldSupportNextDayToSiteDelivery.
                case PackageBarcodeType.FieldSupportNextDayToSiteUnallocatedJobDelivery:
                case PackageBarcodeType.FieldSupportNextDayToSiteToStrategicEngineerDelivery:
                    return DeliveryItemType.SeldavanWmsNextDayToSite;

                case PackageBarcodeType.FieldSupportTrunkImmediateDelivery:
                    return DeliveryItemType.TrunkImmediateDelivery;

                case PackageBarcodeType.ReturnContainer:
                    return DeliveryItemType.ReturnContainer;

                default:
                    // A PackageBarcodeType member without a case lands here at run time; the
                    // compiler gives no warning for the missing case.
                    throw new InvalidOperationException("Unrecognised PackageBarcodeType value. Add the mapping from PackageBarcodeType to DeliveryItemType in EvdaFen.Enums.PackageBarcodeTypeExtensions.AsDeliveryItemType().");
            }
        }
    }
}
