/*
 * Names each user permission as a fixed integer from 1 to 323, with 298 the only number left out.
 * The enum has no Flags attribute and its values are consecutive integers rather than bit
 * positions, so a user's set of privileges has to be held as separate values, not merged into one.
 * Blank lines and one existing comment split the members into loose groups, but several name
 * families, such as WMS2, Ppt or OrderProcessing, are spread across more than one group.
 */
namespace EvdaFen.Enums
{
	/// <summary>
	/// Backed by int. Combining members with | gives another member, not a set: Admin (1) |
	/// SiteAdmin (2) is 3, which is ViewFieldPersonnelLevel1. default(SecurityPrivilege) is 0,
	/// which no member uses, so an unset field never equals a real privilege.
	/// </summary>
	public enum SecurityPrivilege
	{
		Admin = 1,
		SiteAdmin = 2,
		/// <summary>
		/// The numbers don't follow the levels: Level1 is 3 and Level2 is 5, with ViewDrivers at 4
		/// between them, so a range test from 3 to 5 would also take in ViewDrivers.
		/// </summary>
		ViewFieldPersonnelLevel1 = 3,
		ViewDrivers = 4,
		ViewFieldPersonnelLevel2 = 5,
		/// <summary>
		/// These four OrderProcessing members are 6 to 9; others with the same prefix sit at 15, 88
		/// to 90, 108 to 110, 122 and 158, so a prefix family is not one numeric range.
		/// </summary>
		OrderProcessingDueToday = 6,
		OrderProcessingDueAllDays = 7,
		OrderProcessingCompletedOrders = 8,
		OrderProcessingAllOrders = 9,
		FieldSupportEngineer = 10,
		ViewFieldPersonnelActivity = 11,
		OrderAuthorise = 12,
		ViewOrderAuthorisation = 13,
		ModifyDeliveryExpiryTime = 14,
		OrderProcessingThirdParty = 15,
		Help = 16,
		ViewFieldSupportActivityReport = 17,
		AddVirtualEngineerJob = 18,
		/// <summary>
		/// The three Card privileges sit next to each other at 19 to 21.
		/// </summary>
		LoyaltyCard = 19,
		DriverCard = 20,
		EngineerCard = 21,
		/// <summary>
		/// LocationMatchUnrestricted (22) and LocationMatchRestricted (35) are separate values;
		/// within the enum, holding one implies nothing about the other.
		/// </summary>
		LocationMatchUnrestricted = 22,
		LocationEditAndMatch = 23,
		DisplayFieldPersonBarcodesAtEdit = 24,
		OverrideFieldPersonProblemSecurity = 25,
		ReassignFieldPersonProblem = 26,
		FieldPersonProblemReporting = 27,
		ViewFieldSupportItemsReport = 28,
		ViewFieldSupportItemsSearch = 29,
		FieldPersonProblemReportScripting = 30,
		HelpdeskUser = 31,
		BatchAddDeliveryPreAlert = 32,
		FieldCompanyPlanningReport = 33,
		FieldCompanyDeliveryActivityReport = 34,
		LocationMatchRestricted = 35,
		PrintDeliveryLabels = 36,
		AddDeliveryItemEvents = 37,
		ListAllFieldCompaniesAndPersonnel = 38,
		OverrideSiteDoorConfigurationDoorStatus = 39,
		CreateReturnLabels = 40,
		SearchUserButton = 41,
		SearchPurchaseOrderButton = 42,
		AddPurchaseOrderButton = 43,
		CancelPurchaseOrder = 44,
		FslStockButton = 45,
		DynamicDestination = 46,
		ViewPoActivityReport = 47,
		ViewConsumerPin = 48,
		EmailConsumerPin = 49,
		LockerStatusReport = 50,
		DeliveriesReport = 51,
		CustomersReport = 52,
		CarrierActivityReport = 53,
		ExceptionsReport = 54,
		CustomerEdit = 55,
		CarrierEdit = 56,
		StatisticScreens = 57,
		SearchUserLabelsButton = 58,
		HostMessageEdit = 59,
		HostCustomerCardBatch = 60,
		BatchAddCustomers = 61,
		SendCustomerMessage = 62,
		SelectCustomerHost = 63,
		SelectCustomerSite = 64,
		EditCustomerNotification = 65,
		ViewCustomerCommunicationHistory = 66,
		ViewCustomerDeliveryReport = 67,
		NewCustomer = 68,
		DoorActivityReport = 69,
		ShipTo = 70,
		FsMarkDeliveryCollected = 71,
		ViewCustomerHistory = 72,
		RemoveUnconfirmedReservation = 73,
		SerialButton = 74,
		SendSiteCustomersMessage = 75,
		FieldCompanyDispatchReport = 76,
		FieldCompanyStockReport = 77,
		RerouteCustomerDeliveries = 78,
        FieldCompanyPickReport = 79,

		/// <summary>
		/// Numbering carries on from 79 to 80 across the blank line, so the grouping is visual
		/// only.
		/// </summary>
		MaintainUsers = 80,
		MaintainUserClasses = 81,
		EditSiteName = 82,
		ReRouteEventReport = 83,
		ProcessOrder = 84,
		MaintainPressReleases = 85,

		EditResources = 86,
		NewResource = 87,
		OrderProcessingEditCategories = 88,
		OrderProcessingCreateOrder = 89,
		OrderProcessingViewFieldPersonOrders = 90,
		CustomerSearchAllSitesForHost = 91,
		EditDrivers = 92,

		// Workflow functionality
		WorkflowCreateNewOrder = 93,
		/// <summary>
		/// The Workflow run covers exactly 93 to 107; 108 returns to OrderProcessing.
		/// </summary>
		WorkflowViewOrder = 94,
		WorkflowEditOrderDetail = 95,
		WorkflowEditQA = 96,
		WorkflowEditNotes = 97,
		WorkflowUploadDocuments = 98,
		WorkflowDeleteDocuments = 99,
		WorkflowAddNewShoppingCart = 100,
		WorkflowPickShoppingCartItems = 101,
		WorkflowEditShoppingCartItems = 102,
		WorkflowChangeSteps = 103,
		WorkflowViewItemTracking = 104,
		WorkflowAdministrator = 105,
		WorkflowDownloadDocuments = 106,
		WorkflowViewKPI = 107,

		OrderProcessingNewOrder = 108,
		OrderProcessingSearchOrder = 109,
		OrderProcessingManualNewOrder = 110,

		ProductSearchProducts = 111,
		ProductNewGroup = 112,
		ProductSearchGroups = 113,
		ProductBrowseProductData = 114,
		ProductEditProductDataLevel1 = 115,
		ProductEditProductDataLevel2 = 116,

		FieldCompanyQuarantinedStockReport = 117,
		FieldCompanyStockSnapshotReport = 118,
        FieldCompanyBackOrderReport = 119,
        /// <summary>
        /// This is a different number from SearchPurchaseOrderButton (42), so a check against one
        /// never matches the other.
        /// </summary>
        SearchPurchaseOrderButton_UNUSED = 120,
		FieldCompanyOutstandingPurchaseReport = 121,
		OrderProcessingSearchOrderBrowseOnly = 122,

        FieldCompanyStockCheckReport = 123,
        FieldCompanyStockDetailReport = 124,
        FieldCompanyStockUsageReport = 125,
        FieldCompanyBoxUsageReport = 126,
        FieldCompanyStockCheckDiscrepancyReport = 127,
        FieldCompanyExtendedStockShapshotReport = 128,
        WarehousePendingOrdersReport = 129,

        LogonToWMSScannerAsUser = 130,
        LogonToWMSScannerAsSupervisor = 131,
        OrderSwapOver = 132,
        WikiAdministrator = 133,
        WikiUser = 134,

        SupplierOrderManifestReport = 135,
        WarehouseAssetManager = 136,
        StockManagementReport = 137,

        GoldfishPrintLabelByCustomerCode = 138,
        ITSupportCaseLoggingReport = 139,
        CarrierOutcodes = 140,
        CsCaseLoggingReports = 141,
        ImpsReportingGroup = 142,
        AccountManagerAssistantsGroup = 143,
        ExtendedTrackingInformation = 144,
        OrderImport = 145,
        BulkReturnLabelOrder = 146,
        GoldfishPlusImport = 147,

	BillOfMaterialsMaintenance = 148,
	KittingOrderImport = 149,
        BillOfMaterialsImport = 150,

        PurchaseOrderImport = 151,
        
        UpdateCustomerRef = 152,
        UpdatePurchaseOrderItemPromisedDate = 153,

        Pre10PODImport = 154,

        ReturnPOImport = 155,
        RestrictUsersThatCasesCanBeAssignedTo = 156,
        CaseLogging = 157,
        OrderProcessingHoldReleaseRules = 158,
        PPRGrid = 159,
        BypassSKUDailyOrderLimit = 160,

        VanventoryWeb = 161,
        ClientKitWeb = 162,
        ClientKitWebAllAccess = 163,
        VanventoryEngReplenStatusAccess = 164,

        /// <summary>
        /// Seldavan-prefixed members sit at 165 to 167 and again at 252.
        /// </summary>
        SeldavanTransportCustomer = 165,
        SeldavanTransportFsl = 166,
        SeldavanTransportCustomerSupport = 167,

        ReassignDeliveryItemButton = 168,

        PptUser = 169,
        ViewCustomerLevelReadOnly = 170,

        EnableStockSearch = 171,

        AssignFslToTransportJob = 172,

        OrderManagementCanReadOrders = 173,
        OrderManagementCanCreateOrders = 174,
        OrderManagementAccessAnyFieldCompany = 175,

        PptAdministrator = 176,
        PptSupervisor = 177,
		PptSuperUser = 178,
        EditMessageTemplatesForHost = 179,

        AccessAllFieldCompanies = 180,
        UnidentifiedUserDeliveryPreAdviceImport = 181,

        MobileDeviceLogon = 182,
        AccessGoldfishPlusTrial = 183,

        AlternativeProductsEdit = 184,
        UpdateMandatoryEngineerFields = 185,
        ViewRestrictedCollectionCodes = 186,

        TmsPodImport = 187,
        DeliveryItemEventImport = 188,
        CanManuallyCloseSupplierOrders = 189,

        EngineerDeliveryPreadviceImporter = 190,
        ConsumerDeliveryPreadviceImporter = 191,
        CustomerDeliveryPreadviceImporter = 192,
        JobDeliveryPreadviceImporter = 193,

        /// <summary>
        /// The numeric suffix in these two names equals the assigned value, so the name would
        /// mislead if the number changed.
        /// </summary>
        BusinessIntelligence_194 = 194,
        BusinessIntelligence_195 = 195,
        AccountManagerAssistants = 196,
        AccountManagers = 197,
        Implementation = 198,
        CustomerSupport = 199,
        ItSupport = 200,
        ApplicationSupport = 201,
        InstallationMaintenance = 202,
        FslCustomerSupport = 203,
        CanAccessLabelDataService = 204,
        BIReports = 205,
        ReturnPreAdviceConsumer = 206,
        CanAccessDriverService = 207,
        CanCommunicateWithFieldUsersAtSiteLevel = 208,
        CanCommunicateWithFieldUsersAtFieldCompanyLevel = 209,
        CanCommunicateWithSingleFieldUser = 210,
        CanAccessSpecView = 211,
        SpecViewAdmin = 212,
        CanTestSpecViewScenarios = 213,
        CanTestSpecViewScenariosUsingAdHocValues = 214,
        CanAccessUserAdmin = 215,
        CanAccessReports = 216,
        CanAccessAttributesAdmin = 217,
        CanAccessAlertsAdmin = 218,
        CanAccessNotifications = 219,
        ViewBusinessUpdateVideos = 220,
        PlanningSiteTaskAddColumn = 221,
        PlanningSiteTaskRemoveColumn = 222,
        PlanningSiteTasksMoveToADifferentLocation = 223,
        PlanningSiteTasksDecommission = 224,
        PlanningSiteTasksChangeFinancialInformation = 225,
        PlanningSiteTasksChangeInstallationInformation = 226,
        CanViewCollectionCodes = 227,

        OrderManagementCanChangeOrderEngineer = 228,
        OrderManagementCanChangeOrderLocation = 229,

        FinanceWebSiteUser = 230,
        FinanceWebSiteAdministrator = 231,
        PlanningSiteTasksChangeFinancialAndInstallationInformation = 232,
        CanAccessLockerDashboard = 233,
        CanAssumeFieldUserIdentity = 234,
        CanViewSearchResultParcelPersonalDetails = 235,
        FieldUserAccountImport = 236,

        CanChangeDropOffAllowedStatusForSite = 237,
        CanResendCollectionCodeNotification = 238,

        CanCreateEsrf = 239,
        CanViewEsrf = 240,
        CanApproveEsrfForCommerical = 241,
        CanApproveEsrfForCustomer = 242,
        CanViewAllEsrf = 243,
        CanAccessRemedyApiCaseLogging = 244,
        AccessStockInsight = 245,
        CanReadSiteDetails = 246,
        CanEditSiteLocalisedData = 247,
        VolumetricsButton = 248,
        ManageStockInsightProductTracking = 249,
        /// <summary>
        /// These plural forms (250, 251) and the singular CanMakePreadviceRequest and
        /// CanCancelPreadviceRequest (262, 263) are four distinct values, and checking one form
        /// never matches the other.
        /// </summary>
        CanMakePreadviceRequests = 250,
        CanCancelPreadviceRequests = 251,
        SeldavanTransportVirtualStock = 252,

        CanMakeLockerStatusSiteRequest = 253,
        CanEditFieldSupportInformation = 254,
        PlanningLockerManagementAdmin = 255,
        /// <summary>
        /// Values from 256 up exceed the byte range: in an unchecked context, a variable holding
        /// this member (256) casts to byte 0, and 323 casts to 67.
        /// </summary>
        PlanningLockerManagementViewReports = 256,
        PlanningLockerManagementViewRequestPlanning = 257,
        PlanningLockerManagementViewRequestSummary = 258,
        PlanningLockerManagementCreateRequest = 259,
        PlanningLockerManagementReserveDoor = 260,
        PlanningLockerManagementUnreserveDoor = 261,
        CanMakePreadviceRequest = 262,
        CanCancelPreadviceRequest = 263,
        CanAccessCorporateLoansFeatures = 264,
        ManagePrintAgents = 265,
        UserInternalSiteIdentifier = 266,
        CanAccessAllSites = 267,
        ViewPre10DeliveriesReport = 268,

        /// <summary>
        /// WMS2 members run without a break from 269 to 289, but more follow at 294, 299 to 305,
        /// 308, 311 to 313 and 317 to 319, so a range test on 269 to 289 misses those.
        /// </summary>
        WMS2MarkDeliveriesAsDone = 269,
        WMS2MarkDeliveryAsDone = 270,
        WMS2MigrateCustomer = 271,
        WMS2MigrateCustomerStock = 272,
        WMS2MigrateProducts = 273,
        WMS2MigrateWarehouse = 274,
        WMS2MigrateWarehouseLocations = 275,
        WMS2TakeStockFromLocation = 276,
        WMS2PickItemsByQuantity = 277,
        WMS2PickItemsBySerialNumber = 278,
        WMS2PrintLabelsForPick = 279,
        WMS2PutawayStock = 280,
        WMS2ReceiveDelivery = 281,
        WMS2ReceiveDeliveryFromPreadvice = 282,
        WMS2RecordReceivedStock = 283,
        WMS2ReprintLabelForTrackingReference = 284,
        WMS2AssignStockToLocation = 285,
        WMS2FlagProductInLocationForReview = 286,
        WMS2ConfirmMaterialInReviewTask = 287,
        WMS2RejectMaterialInReviewTask = 288,
        WMS2ApplyResolutionToMaterialInReviewTask = 289,

        CanBulkOrderReturnLabels = 290,

        CanPerformAppBoxProvisioning = 291,
        CanPerformAppBoxProvisioningOnSingleFieldUser = 292,
        CanViewAppBoxProvisioningDetailedInfo = 293,
        WMS2FlagStockSelectionsForReview = 294,
        SwitchAccessControlPanel = 295,
        SwitchRevertToBau = 296,
        SwitchRequestWarehouseCollection = 297,

        /// <summary>
        /// No member has 298: Enum.IsDefined(typeof(SecurityPrivilege), 298) is false, and
        /// (SecurityPrivilege)298 formats as 298.
        /// </summary>
        WMS2ApplyStockCorrection = 299,

        WMS2ScheduleStockCheck = 300,
        WMS2CancelStockCheck = 301,
        WMS2RescheduleStockCheck = 302,
        WMS2StartStockCheck = 303,
        WMS2CompleteStockCheck = 304,
        WMS2RecordStockCheckProgress = 305,

        CanEditSuitedAccessDetails = 306,
        CanViewSuitedAccessDetails = 307,
        WMS2CountNontrackedItemsForStockCheck = 308,

        OmsCanOnlySelectDefaultWarehouse = 309,

        CreateJobBasedOrders = 310,
        WMS2PostponeMaterialInReviewTask = 311,

        WMS2StartAdHocStockCheck = 312,
        WMS2RecordAdHocStockCheckProgress = 313,

        /// <summary>
        /// AdminWebsite-prefixed members sit at 314, 315, 322 and 323 rather than in one block.
        /// </summary>
        AdminWebsiteCanEditDynamicAccessDetails = 314,
        AdminWebsiteCanViewDynamicAccessDetails = 315,
        OrderManagementCanChangeOrderPlacer = 316,
        WMS2CanReattemptCompletedStockCheck = 317,

        WMS2CanPrintRangeOfLocations = 318,

        WMS2MarkPreadvicesAsDone = 319,
        PortunusApp = 320,
        DriverDoorEventInItemTracking = 321,
        AdminWebsiteCanEditDynamicColleagueCollections = 322,
        /// <summary>
        /// This is the highest value. Because every number is set by hand, a new member needs a
        /// number that no other member uses; otherwise two names share one value and ToString may
        /// give either, as with 3 in PackageBarcodeType.
        /// </summary>
        AdminWebsiteCanEditSiteDoorConfigurations = 323
    }
}
