/*
 * Numbers privilege categories from 1 to 36 with no gaps, and no member is 0, so
 * default(SecurityPrivilegeCategory) matches none. Nothing here links a category to
 * SecurityPrivilege members: WMS2 (33), for example, shares a name with a SecurityPrivilege
 * prefix, but neither enum refers to the other.
 */
namespace EvdaFen.Enums
{
	public enum SecurityPrivilegeCategory
	{
		Global = 1,
		Consumer = 2,
		ConsumerButtons = 3,
		FieldSupport = 4,
		FieldSupportButtons = 5,
		FieldSupportReporting = 6,
		OrderingOrderProcessing = 7,
		ConsumerReporting = 8,
		GeneralReporting = 9,
		Host = 10,
        System = 11,
		Workflow = 12,
		Product = 13,
		SeldavanWms = 14,
		Wiki = 15,
		Carrier = 16,
        Import = 17,
		UserGroup = 18,
		SeldavanTransport = 19,
		ParcelPreparationTool = 20,
		Mobile = 21,
        TeamReportingGroup = 22,
        SpecView = 23,
        LockerDashboard = 24,
        Planning = 25,
        FinanceWebSite = 26,
        SelfServe = 27,
        SeldavanLite = 28,
        SiteConfigurationAPI = 29,
        PreadviceAPI = 30,
        LockerStatusAPI = 31,
        PrintAgent = 32,
        WMS2 = 33,
        Switch = 34,
        Portunus = 35,
        DriverScannerApp = 36
	}
}
