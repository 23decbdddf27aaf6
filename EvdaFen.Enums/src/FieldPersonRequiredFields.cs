/*
 * Bit flags naming field person fields that must be supplied; System is imported for the Flags
 * attribute, and members combine with bitwise OR, so Forename | Surname is 2 + 4 = 6.
 */
using System;

namespace EvdaFen.Enums
{	
	[Flags]
	public enum FieldPersonRequiredFields
	{	
		// notice these are flags - each value is a power of 2
		FieldCompanyId = 1,
		Forename = 1 << 1,
		Surname = 1 << 2,
		FieldCompany = 1 << 3,
		DefaultSite = 1 << 4,
		UserType = 1 << 5,
		Email = 1 << 6,
		Telephone = 1 << 7,
		UserClass = 1 << 8,
        /// <summary>
        /// Bit 9 (512) is skipped, so ReservationType is 1024 and no member has the value 512.
        /// </summary>
        ReservationType = 1 << 10,
		FieldCompanyGroup = 1 << 11,
		Warehouse = 1 << 12,
		ReturnSite = 1 << 13,
		TeamLeader = 1 << 14,
		Address1 = 1 << 15,
		Address2 = 1 << 16,
		Town = 1 << 17,
		Region = 1 << 18,
		PostalCode = 1 << 19,
		PartAlertOverWeightAlertText = 1 << 20,
		PartAlertOverSizeAlertText = 1 << 21,
		DeliveryCode = 1 << 22,
		MaxItemsPerDay = 1 << 23,
		Country = 1 << 24,
		Language = 1 << 25,
	}
}
