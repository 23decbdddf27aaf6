/*
 * Numbers each preadvice validation rule, running from 0 to 33 with no gaps, so a new rule would
 * take 34 unless a number is reused.
 */
namespace EvdaFen.Enums
{
	public enum PreadviceValidationRuleType
	{
		/// <summary>
		/// This rule is 0, so an unset field or default(PreadviceValidationRuleType) reads as this
		/// rule, and by value alone it can't be told apart from a real failure of it.
		/// </summary>
		BarcodeDidNotHaveAValue = 0,
		BarcodeDoesNotMatchCompanyBarcodeMasks = 1,
		DeliveryDoesNotExist = 2,
		DeliveryAlreadyDeliveredOrCancelled = 3,
		SiteDoesNotExist = 4,
		InvalidSiteIdentifier = 5,
		CurrencyNotSpecified = 6,
		InvalidCurrency = 7,
		InvalidEmail = 8,
		EmailAddressOrMobilePhoneNumberNotSupplied = 9,
		NotAuthorisedToUseExclusiveSite = 10,
		ExpectedDeliveryTimeInThePast = 11,
		ExpiryTimeInThePast = 12,
		CompanyDoesNotExist = 13,
		NotAuthorisedToUseSite = 14,
		RecipientDoesNotExist = 15,
		NotAuthorisedToUseNonExclusiveSite = 16,
		PreferredDoorSizeDoesNotExist = 17,
		SiteDidNotHaveCapacity = 18,
		AmountToPayCannotBeZeroOrLess = 19,
		ForenameTooLong = 20,
		MobilePhoneNumberTooLong = 21,
		SurnameTooLong = 22,
		TitleTooLong = 23,
		MissingVerificationHashDetails = 24,
		FieldCompanyNotAuthorisedToUseSite = 25,
		UnableToValidatePreadviceRequestType = 26,
		SiteNotAssociatedWithRecipientCompany = 27,
		InsufficientRecipientDetailsSupplied = 28,
		InvalidTemperatureZones = 29,
		InvalidRequest = 30,
        BarcodeAlreadyExists = 31,
        RecipientNotSpecified = 32,
        RecipientSmsDoesNotMatchFieldCompanySmsFilter = 33
	}
}
