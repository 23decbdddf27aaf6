/*
 * Lists the base kinds of barcode label, with -1 for unknown; the enum is obsolete, so any use
 * draws a compiler warning.
 */
using System;

namespace EvdaFen.Enums
{
    [Obsolete("Use PackageBarcodeType as a whole, as not all combinations of BarcodeBaseType and DeliveryBarcodeType are actually valid.")]    
    public enum BarcodeBaseType
    {
		Unknown = -1,
		StandardDeliveryLabel = 2,
		SamedayDeliveryLabel = 3,
		NextDayToSiteDeliveryLabel = 4,
		EngineerSingleSided = 5,
		ConsumerBoxDelivery = 10,
    }
}
