/*
 * Numbers each kind of package barcode, with consumer kinds at 1 to 4 and later kinds from 20 to
 * 47, leaving gaps such as 32, 33 and 35. No member is 0, so default(PackageBarcodeType) matches
 * no name and Enum.IsDefined returns false for it.
 */
namespace EvdaFen.Enums
{
	public enum PackageBarcodeType
	{
		ConsumerDelivery = 1,
		ConsumerReturn = 2,

        /// <summary>
        /// This name and ConsumerEvdaFen2BoxWithPin share the value 3, so parsing either name
        /// gives 3. Formatting 3 back to text may give either name.
        /// </summary>
        [System.Obsolete("Use ConsumerEvdaFen2BoxWithPin instead")]
		ConsumerBox2Box = 3,

        /// <summary>
        /// A comparison against 3 matches this member and ConsumerBox2Box alike, and a switch can't
        /// list both as case labels because equal constants clash.
        /// </summary>
        ConsumerEvdaFen2BoxWithPin = 3,
        ConsumerEvdaFen2BoxWithReservation = 4,

		FieldSupportDelivery = 20,
		FieldSupportReturn = 21,
		FieldSupportTrackedReturn = 22,
		FieldSupportEvdaFen2Box = 23,
		FieldSupportUnallocatedJobDelivery = 24,
		FieldSupportTeamDelivery = 25,
		FieldSupportDeliveryToStrategicEngineer = 26,
		FieldSupportTimedDelivery = 27,
		FieldSupportInBootDelivery = 28,
		FieldSupportOversizeFreight = 29,
		FieldSupportSameDayToSiteDelivery = 30,
        FieldSupportTrunkImmediateDelivery = 31,
        FieldSupportSamedayEngineerCollectDelivery = 34,
        FieldSupportUnallocatedJobEngineerCollectDelivery = 36,
		FieldSupportNextDayToSiteDelivery = 40,
		FieldSupportNextDayToSiteUnallocatedJobDelivery = 44,
		FieldSupportNextDayToSiteToStrategicEngineerDelivery = 46,
		ReturnContainer = 47,
	}
}
