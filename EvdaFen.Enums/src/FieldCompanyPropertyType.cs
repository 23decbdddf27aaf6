/*
 * Numbers the settings keys for a field company from 1 to 149, with 38 and 39 left unused. Each
 * member is only a key. Apart from the first four, value 10, value 40 and the obsolete value 15,
 * nothing here describes the format of its value. Prefixes group related keys, such as Ckw, Oms,
 * PreAdvice, ConsumerReturns and EventNotificationViaWebHooks.
 */
namespace EvdaFen.Enums
{
  /// <summary>
  /// No member is 0, so default(FieldCompanyPropertyType) names no setting.
  /// </summary>
  public enum FieldCompanyPropertyType
  {
    /// <summary>
    /// Determines maximum available products a FieldPerson can see on the order portal's product selection page(s).
    /// </summary>
    PDAOrderPortalMaximumProductSelectionCount = 1,

    /// <summary>
    /// Determines maximum available product categories a FieldPerson can see on the order portal's product selection page(s).
    /// </summary>
    PDAOrderPortalMaximumCategorySelectionCount = 2,

    /// <summary>
    /// Specifies whether a product can be ordered from a FieldPerson or Warehouse, and MUST BE ONLY 'W' or 'F'
    /// </summary>
    OrderLimit = 3,

    /// <summary>
    /// Determined intervals etc - MUST CONTAIN 1 digit followed by 'H'(Hour), 'D'(Day) or 'M'(Month), eg. 1H
    /// </summary>
    OrderLimitPeriod = 4,

    /// <summary>
    /// From here on most members carry no description, so this enum does not fix the spelling,
    /// units or allowed values of these settings.
    /// </summary>
    PDAOrderPortalCheckStockAvailabilityDefault = 5,

    PDAOrderPortalWorkingDaysDateSelection = 6,

    OrderPortalShowProjectSelection = 7,

    ManualOrderAllowDuplicateSKUs = 8,

    TechCourierURL = 9,

    /// <summary>
    /// Value is equal to the RC name plus the disambiguating codes country, warehouse, field person identifier.
    /// e.g. DTL-FCPO-DB-UK-BRI-LN-ALMOND-NDF
    /// </summary>
    EngineerOrderProductType = 10,

    HideCaseLoggingDeliveryInfo = 11,

    WmsDeliveryItemCustRefSource = 12,

    CkwCanPrintReturnLabels = 13,

    CkwCanOverrideReturnSite = 14,

    /// <summary>
    /// Code that references this member still builds but gets an obsolete warning. The warning text
    /// points to CkwUseUntrackedReturns, value 52.
    /// </summary>
    [System.Obsolete("Assume 'Tracked' unless 'CkwUseUntrackedReturns' is true or the FCCK is a Black Stripe (in which case, use embedded returns).")]
    CkwDefaultReturnLabelType = 15,

    CkwCanOverrideDestinationSite = 16,

    CkwCanSpecifySku = 17,

    CkwCanSpecifySerialNumber = 18,

    CkwSkuMustBeValid = 19,

    CkwCanPrintMultipleLabels = 20,

    CkwCanDoJobLabels = 21,

    CkwCanDoTimedLabels = 22,

    CkwJobNumberRegex = 23,

    FslReplenAllowBackOrderCreationFlagYOrN = 24,

    GoldfishPlusAddActionClientKitId = 25,

    CustomerIntegrationIncludeEngineerName = 26,

    PreAdviceBarcodeValidation = 27,

    CustomerIntegrationIncludeEngineerGroup = 28,

    PreAdviceAnnouncement = 29,

    PreAdviceLsm = 30,

    ConsumerReturnsAllowConsumerReturns = 31,

    IncludeOrderNumberBarcodeOnConsumerReturnLabel = 32,

    ConsumerReturnsMaximumNumberOfConsumerReturnLabelsAllowedToBeRequested = 33,

    ConsumerReturnsRegexOrderNumberValidation = 34,

    ConsumerReturnsStylesheetFilename = 35,

    GoldfishPlusAddActionCustomerUseOnlyClientKitId = 36,

    /// <summary>
    /// Numbering jumps from 37 here to 40 on the next member, so 38 and 39 are free. Giving a new
    /// member a number already in use would silently make the two names aliases.
    /// </summary>
    ReferenceDisplayNameOnConsumerReturnLabel = 37,

    // FieldCompanyMandatoryEngineerFields = 'EngineerFirstname,EngineerSurname,EngineerTelephone' etc.
    FieldCompanyMandatoryEngineerFields = 40,

    IncludeFcInItemTrackingFpRealignment = 41,

    RestrictViewingOfCollectionCode = 42,

    AnnouncementExpiryHours = 43,

    UseUnknownConsumer = 44,

    UseHostSiteIdentifiers = 45,
    
    OmsCanCreateJobBasedOrders = 46,

    OmsRequiresOrderRequester = 47,

    RoutingFileExportToIncludeFieldPersonId = 48,

    CustomOrderReferenceName = 49,

    CustomOrderReferenceValidation = 50,

    CustomOrderReferenceEditableAfterCreate = 51,

    /// <summary>
    /// The obsolete message on CkwDefaultReturnLabelType names this member in a string, so renaming
    /// it leaves that message stale.
    /// </summary>
    CkwUseUntrackedReturns = 52,

    OmsOrderCreatedNotificationEmailAddress = 53,

    AllowsBackOrders = 54,

    ShouldCreateReservationsWhenOrdering = 55,

    /// <summary>
    /// Values 56 to 58 repeat earlier names, PreAdviceBarcodeValidation 27, PreAdviceLsm 30 and
    /// AnnouncementExpiryHours 43, with a consumer-return prefix. Each is a separate key with its
    /// own number.
    /// </summary>
    ConsumerReturnPreAdviceBarcodeValidation = 56,

    ConsumerReturnToUnknownSitePreAdviceLsmIdentifier = 57,

    ConsumerReturnToUnknownSiteAnnouncementExpiryHours = 58,

    ConsumerReturnToUnknownSitePreAdviceLsmTimeZone = 59,

    PreAdviceRelaxedBarcodeReuseCheck = 60,

    ConsumerRegistrationDefaultSite = 61,

    IncludeTrafficWhenCalculatingDrivingTime = 62,

    ConsumerImportVerificationHashProvider = 63,

    ConsumerImportVerificationHashUnderlyingType = 64,

    AllowPOImportOfItemsWithKnownSerialNumbers = 65,

    AllowPOImportToCreateSupplierOrderItemPreAdvice = 66,

    UseV2BulkReturnsLabelPrinter = 67,

    CkwCustomerReferenceRegex = 68,

    MaximumNumberOfItemsPOImportWillProcessPerPOFile = 69,

    ShouldExportProductsToLookupsDatabase = 70,

    DisableConsumerDeliveryPreAdviceSiteCapacityChecks = 71,

    ConsumerReturnsUrl = 72,

    CustomOrderReferenceDescription = 73,

    GenerateNewPINWhenRegisteringCustomersIfNoPINSupplied = 74,

    OmsShowResponiveUiByDefault = 75,

    OmsShowPrices = 76,

    /// <summary>
    /// Values 77 to 80 share the SendSuite prefix: an API Uri and key plus two enable switches.
    /// </summary>
    SendSuiteApiUri = 77,

    SendSuiteApiKey = 78,

    SendSuiteEnableDeliveryPreAdvice = 79,
    
    SendSuiteEnableDeliveryEventUpdates = 80,

    CkwCanSaveForLater = 81,

    VanWebGoodsInOnlyShowReplenItems = 82,

    /// <summary>
    /// Values 83 to 97 share the EventNotificationViaWebHooks prefix. They hold a Uri; five Enabled
    /// switches at 84 to 88 for delivery, drop-off, collection, expiry and unable-to-deliver
    /// events; header, authentication and snake-case options; five matching Resource keys at 92 to
    /// 96; and a property name mapping.
    /// </summary>
    EventNotificationViaWebHooksUri = 83,

    EventNotificationViaWebHooksDeliveryEventsEnabled = 84,

    EventNotificationViaWebHooksDropOffEventsEnabled = 85,

    EventNotificationViaWebHooksCollectionEventsEnabled = 86,

    EventNotificationViaWebHooksExpiryEventsEnabled = 87,

    EventNotificationViaWebHooksUnableToDeliverEventsEnabled = 88,

    EventNotificationViaWebHooksCustomHeader = 89,

    EventNotificationViaWebHooksAuthenticationType = 90,

    EventNotificationViaWebHooksUseSnakeCase = 91,

    EventNotificationViaWebHooksDeliveryEventsResource = 92,

    EventNotificationViaWebHooksDropOffEventsResource = 93,

    EventNotificationViaWebHooksCollectionEventsResource = 94,

    EventNotificationViaWebHooksExpiryEventsResource = 95,

    EventNotificationViaWebHooksUnableToDeliverEventsResource = 96,

    EventNotificationViaWebHooksPropertyNameMapping = 97,

    /// <summary>
    /// Values 98 to 100 sit inside the web hook range but carry other prefixes. The web hook keys
    /// resume at 101.
    /// </summary>
    PurchaseOrderImporterVersion = 98,

    POImportCustomFieldsEnabled = 99,

    LabelDataServiceSkuRequired = 100,

    EventNotificationViaWebHooksConsignmentEventsEnabled = 101,

    EventNotificationViaWebHooksPreAdviceEventsEnabled = 102,

    EventNotificationViaWebHooksConsignmentPreAdviceEventsResource = 103,

    EventNotificationViaWebHooksConsignmentDeliveryEventsResource = 104,

    EventNotificationViaWebHooksConsignmentCollectionEventsResource = 105,

    EventNotificationViaWebHooksConsignmentExpiryEventsResource = 106,

    EventNotificationViaWebHooksPreAdviceSuccessEventsResource = 107,

    EventNotificationViaWebHooksPreAdviceFailureEventsResource = 108,

    PreadviceFieldPersonExternalIdCanBeUsedAsCollectionCode = 109,

    /// <summary>
    /// Username and password at 110 and 111 sit apart from CustomHeader at 89 and
    /// AuthenticationType at 90, though all share the web hook prefix.
    /// </summary>
    EventNotificationViaWebHooksUsername = 110,

    EventNotificationViaWebHooksPassword = 111,

    /// <summary>
    /// Values 112 to 117 add cancellation keys for pre-advice and delivery in the same Enabled and
    /// Resource pattern.
    /// </summary>
    EventNotificationViaWebHooksPreAdviceCancellationStatusEventsEnabled = 112,

    EventNotificationViaWebHooksDeliveryCancellationStatusEventsEnabled = 113,

    EventNotificationViaWebHooksPreAdviceCancelledEventsResource = 114,

    EventNotificationViaWebHooksPreAdviceCancellationFailureEventsResource = 115,

    EventNotificationViaWebHooksDeliveryCancelledEventsResource = 116,

    EventNotificationViaWebHooksDeliveryCancellationFailureEventsResource = 117,

    /// <summary>
    /// Values 118 to 120 and 123 share the CorporateLoans prefix. They match the CorporateLoans
    /// delivery types 34 to 36 by name only.
    /// </summary>
    CorporateLoansCarrierName = 118,

    CorporateLoansDefaultEmployeeLsmAccessRights = 119,

    CorporateLoansAllowedEmployeeLsmAccessRights = 120,

    PreAdviceBarcodeReUseRule = 121,

    PreAdviceMobilePhoneNumberValidationDisabled = 122,

    CorporateLoansDisableDeletions = 123,

    PreAdviceWebServiceSiteDisabled = 124,

    NotificationNonDuplicationPeriodInMinutes = 125,

    /// <summary>
    /// Values 126 to 129 form a separate BravaTec notification group with its own enable switch,
    /// Uri, username and password.
    /// </summary>
    BravaTecEventNotificationEnabled = 126,

    BravaTecEventNotificationUri = 127,

    BravaTecEventNotificationUsername = 128,

    BravaTecEventNotificationPassword = 129,

    SmsFilterRegex = 130,

    EventNotificationViaWebHooksPopulateEmptyReferenceWithSubstituteCollectionCode = 131,

    LockerDashboardReportsWhiteList = 132,

    /// <summary>
    /// Stockonnect keys sit at 133 to 135 and again at 138, with other members between them.
    /// </summary>
    UseStockonnectActivationNotification = 133,

    StockonnectPartnerApiAuthClientId = 134,

    StockonnectPartnerApiAuthSecret = 135,

    OmsFallbackAuthoriserEmailAddress = 136,

    FieldPersonOrderAuthorisationFlow = 137,

    EnableEmailAndSMSNotificationsForStockonnectDeliveries = 138,

    /// <summary>
    /// Oms automatic rejection keys at 139, 140 and 143 are split by 141 and 142.
    /// </summary>
    OmsEnableAutomaticOrderRejections = 139,

    OmsDaysToWaitBeforeAutomaticOrderRejection = 140,

    OmsAllowMultipleWarehousesInSingleOrder = 141,

    OmsDefaultWarehouseForProductOnlyFilterDefaultValue = 142,

    OmsDaysToWaitBeforeAutomaticOrderRejectionReminder = 143,

    Wms1RequireSupervisorRoleForPalletConsolidation = 144,

    /// <summary>
    /// Its name matches the DynamicLockerAccessStrategyType enum in this namespace, whose values
    /// are IBox 1, AppLocker 2 and Both 3.
    /// </summary>
    FieldCompanyDynamicLockerAccessStrategyType = 145,

    CkwCanPrintAdditionalLabels = 146,
    OmsSendOrderDispatchedNotifications = 147,

    OmsOrderDispatchedNotificationTime = 148,

    /// <summary>
    /// The highest value is 149, so a new member should use 150 or above.
    /// </summary>
    JobBasedMode = 149
  }
}
