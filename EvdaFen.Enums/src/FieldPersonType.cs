using System;

namespace EvdaFen.Enums
{
    public enum FieldPersonType
    {    
        /// <summary>
        /// Unlisted members count up from 1, so IxrelinFieldSupport is 2 and
        /// TimedDeliveryFieldCompanyEngineer is 12.
        /// </summary>
        EvdaFenFieldSupport  = 1,
        IxrelinFieldSupport,
        EvdaFen ,
        HeadOfficeUser,
        PreAlertedDeliveries, // We don't keep user information
        GenericUser ,
        FSLFieldPerson,
        MobileFslFieldPerson,
        GoldfishThirdPartyCarrier ,
        GoldfishHeldItems ,
        TimedDeliveryCourier,
        TimedDeliveryFieldCompanyEngineer, 
        [Obsolete("The 'Clone of Another Engineer' user type is no longer used by the business.")]
        CloneOfAnotherEngineer= 14,
        InBootEngineer,
        InBootCourier,
        Consumer,
        InBootEngineerEvdaFen,
        UnknownEngineer,
        ThirdPartyCourier,
        CorporateLoansEmployee = 21,

        // These used to be cloned user types, but were set as being unused after their removal in Q3 2016.
        // Their other aspects in DB/Admin/Local code have since been removed.
        // They must NOT be reused in case that data has just been lost in DBs for environments with old infrastructure.
        UNUSED_AND_AVAILABLE_22 = 22,
        UNUSED_AND_AVAILABLE_23,
        UNUSED_AND_AVAILABLE_24,
        UNUSED_AND_AVAILABLE_25,
        UNUSED_AND_AVAILABLE_26,

        /// <summary>
        /// Set explicitly to 27 so that it follows the reserved block.
        /// </summary>
        SeldavanTransportEngineer = 27,
        LockerReplenFieldPerson = 28
      }

	public enum FieldSupportDoorConfiguration
	{
		/// <summary>
		/// Zero is the default, so an unset configuration reads as Unknown.
		/// </summary>
		Unknown = 0, // for legacy vans

		// Lockers
		StandardRented = 1,
		LegacyDynamic = 2,
		RingFencedDynamic = 3,
		RingFencedAllocated = 4,
		PublicDynamic = 5,
		Reserved = 6,

		// Lync
		Unavailable = 7,
		Available = 8,

		/// <summary>
		/// A door described by this type alone, without the verbose door options.
		/// </summary>
		Simple = 9,

		/// <summary>
		/// Set apart at 20, leaving 10 to 19 unused.
		/// </summary>
		Invalid = 20,

		// Door kinds the returns sample lockers name
		SingleDoorWithLock,
		SingleDoorNoLock,
		DoubleDoorWithLock,
		DoubleDoorNoLock,
		NoDoorFreePickup,
		SingleDoorCardDoorFreeReturn,
		SingleDoorPreAuthoriseWithLock,
		SingleDoorPreAuthoriseNoLock,
		MixedLockerSizes,
		MultipleLocksPerLocker,
		NotConfiguredForMultipleLocks,
		// The test card's sample locker records
		RegularPlusFront,
	}
}
