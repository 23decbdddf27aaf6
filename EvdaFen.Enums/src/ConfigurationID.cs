/*
 * Numbers the configuration settings, from connection endpoints and message definition ids to
 * reminder timings, lock box codes and planning thresholds. The explicit int base changes nothing,
 * since int is the default. The numbers are not contiguous: after LSMPort at 8 the list resumes at
 * 15, and from there each entry is one above the last, up to 89.
 */
namespace EvdaFen.Enums
{
	public enum ConfigurationID : int
	{
		MessageManagerIP = 1,
		MessageManagerPort = 2,
		NextDeliveryKey = 3,
		SMTPServerAddress = 4,
		SMTPServerTimeout = 5,
		SMTPIdentifier = 6,
		ConsumerDeliveryMessageDefinitionID = 7,
	    /// <summary>
	    /// LSMPort (8), WebServiceConnectorPort (68) and LSMConnectorPort (69) are separate members
	    /// with separate values, so none of them can stand for another.
	    /// </summary>
	    LSMPort = 8,
		/// <summary>
		/// No member is named 9 to 14; casting one of those ints to ConfigurationID still compiles
		/// and runs, but Enum.IsDefined returns false for it and ToString gives the bare number.
		/// </summary>
		ConsumerFirstReminderNotificationInterval = 15,
		ConsumerSecondReminderNotificationInterval = 16,
		ConsumerFirstReminderPeriod = 17,
		ConsumerSecondReminderPeriod = 18,
		ConsumerExpiredDeliveryPeriod = 19,
		MessageQueueRetryInterval = 20,
		ConsumerFirstReminderMessageDefinitionID = 21,
		ConsumerSecondReminderMessageDefinitionID = 22,
		ConsumerExpiredDeliveryMessageDefinitionID = 23,
		RegistrationWelcomeMessageDefinitionID = 24,
		ConsumerFirstDeliveryMessageDefinitionID = 25,
		SMSProviderDLLPath = 26,
		NewCustomerHostCustomerMessageID = 27,
		NewCustomerHostEvdaFenMessageAddress = 28,
		HostMessengerRequestQueueRetryInterval = 29,
		HostMessengerRequestQueueProcessingInterval = 30,
		MessengerManagerLoggingEnabled = 31,
		FieldSupportDeliveryMessageDefinitionID = 32,
		FieldSupportFirstDeliveryMessageDefinitionID = 33,
		InvoiceBatchProcessingTime = 34,
		FieldSupportFirstReminderMessageDefinitionID = 35,
		FieldSupportSecondReminderMessageDefinitionID = 36,
		FieldSupportExpiredDeliveryMessageDefinitionID = 37,
		/// <summary>
		/// The consumer reminder timings (15 to 19) have field support counterparts at 38 to 42,
		/// and the consumer reminder and expiry message definitions (21 to 23) match 35 to 37 in
		/// the same order.
		/// </summary>
		FieldSupportFirstReminderNotificationInterval = 38,
		FieldSupportSecondReminderNotificationInterval = 39,
        FieldSupportFirstReminderPeriod = 40,
        FieldSupportSecondReminderPeriod = 41,
        FieldSupportExpiredDeliveryPeriod = 42,
        FieldSupportRequisitionRequestWarehouseExceptionMessageID = 43,
        FieldSupportMinimumReminderNotificationDelay = 44,
        ConsumerPasswordReminderMessageDefinitionID = 45,
        FieldSupportPasswordReminderMessageDefinitionID = 46,
        FieldSupportThirdPartyOrdersMessage = 47,
        FieldSupportThirdPartyReturnsMessage = 48,
        FieldSupportRequisitionRequestAuthorisationMessageID = 49,
        FieldSupportTeamLeaderDeliveryReminderMessageID = 50,
        FieldSupportServiceBulletinMessageID = 51,
        FieldSupportUncollectedDeliveriesBulletinMessageID = 52,
        LSMConnectionFailureNotificationInterval = 53,
        SiteConnectionFailureNotificationMessageID = 54,
        FieldSupportRequisitionRequestFieldPersonExceptionMessageID = 55,
        FieldSupportRequisitionRequestExceptionSKUExceedingQuantityFormat = 56,
        FieldSupportMinimumPeriodUntilDeliveryExpires = 57,
        FieldSupportUncollectedReturnsBulletinMessageID = 58,
        RouteStatusNotificationMessageID = 59,
        FieldSupportCollectedReturnsBulletinMessageID = 60,
        FieldSupportInvoiceMessageID = 61,
        FieldSupportVirtualEngineerAllocationExtractMessageID = 62,
        CarrierEventExtractMessageID = 63,
        FieldSupportProblemLogAlertMessageID = 64,
        FieldSupportProblemLogCallbackDateDelay = 65,
        DelayBetweenSiteConnectionFailureAndUpToDateStatus = 66,
        FieldSupportReturnMessage = 67,
        WebServiceConnectorPort = 68,
        LSMConnectorPort = 69,
        ConsumerPINReminderMessageDefinitionID = 70,
        ReservationStatusMessageDefinitionID = 71,
        FieldSupportTeamDeliveryMessageDefinitionID = 72,
        /// <summary>
        /// The preemptive delivery range is held as two entries, its start at 73 and its end at 74,
        /// so a reader needs both to form the range.
        /// </summary>
        FieldSupportPreemptiveDeliveryRangeStartsMinutesBefore = 73,
        FieldSupportPreemptiveDeliveryRangeEndsMinutesBefore = 74,
        FieldSupportPreemptiveDeliveryMessageDefinitionID = 75,
        SMSSystemTestMessageDefinitionID = 76,
        ConsumerChangeNotificationMessageDefinitionID = 77,
        FileServerUNCPath = 78,
        FieldSupportLockboxDeliveryMessageDefinitionID = 79,
        ConsumerMinimumPeriodUntilDeliveryExpires = 80,
        ConsumerDropoffMessageDefinitionID = 81,
        ELockBoxExportPath = 82,
        ELockBoxMasterAccessCode = 83,
        ELockBoxDriverAccessCode = 84,
        ELockBoxNonActiveDoorAccessCode = 85,
        /// <summary>
        /// The planning thresholds come in red and amber pairs: the Percent entries take 86 and 88,
        /// and the Box entries take 87 and 89.
        /// </summary>
        PlanningLockerManagementRedPercent = 86,
        PlanningLockerManagementRedBox = 87,
        PlanningLockerManagementAmberPercent = 88,
        /// <summary>
        /// 89 is the highest value, so the next number above the list is 90; 9 to 14 are also still
        /// free.
        /// </summary>
        PlanningLockerManagementAmberBox = 89
    }
}
