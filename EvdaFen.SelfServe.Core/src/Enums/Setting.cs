/*
 * Keys for configurable options, each pinned to an explicit integer so that the number, not the
 * declaration order, identifies the option.
 */
namespace EvdaFen.SelfServe.Core.Enums
{
	public enum Setting
	{
		DynamicAccessOn = 1,
		TargetedScanOn = 2,
		IntelligentKeySelectionForCollectionOn = 3,
		DisplayFieldCompanySticker = 4,
		SiteSearchFilterRadius = 5,
		DoorScanTotalDurationMilliseconds = 6,
		LockOpeningDelayInMilliseconds = 7,
		MultiSizeDoorsEnhancementsOn = 8,
		SkipConfirmForSameSizeDoorsFieldCompanyIds = 9,
		DoorSizeOrderingForDumbReturns = 10,
		OneTimeAccessOn = 11,
		HideLockerTooSmallReasonFieldCompanyIds = 12,
		HelpUrl = 13,
		HelpUrlForAnonymousUser = 14,
		JobBasedOn = 15,
		CollectionDoorOpenAsFirstStep = 16,
		PrioritizeOnboarding = 17,
		EnableDynamicRetry = 18,
		IsNotFieldCertifiedAccessEnabled = 19,
		ReturnSmallestDoorIfAvailableAndHasToken = 20,
		NonBugReportingCompanyIds = 21,
		CollectionsStrictCollectorChecksEnabled = 22,
		/// <summary>
		/// Each value from 1 to 23 is used once, and the trailing comma is legal C# so a further
		/// member can follow without editing this line.
		/// </summary>
		DirectCollectionModeAllowed = 23,
	}
}
