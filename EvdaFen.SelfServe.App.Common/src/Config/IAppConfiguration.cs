/*
 * Exposes the app's settings: endpoint URLs, many of them built from ids or search text passed in,
 * OAuth client credentials and scopes, the log level, timing values for lock opening and door
 * scanning, and cache and logging file names and limits.
 */
using EvdaFen.SelfServe.App.Common.Logging;

using System;

namespace EvdaFen.SelfServe.App.Common.Config
{
    public interface IAppConfiguration
    {
        LogLevel LogLevel { get; }
        string TokenUrl();
        string LogoutUrl();
        string UserInfoUrl();
        string TokenRevocationUrl();
        /// <summary>
        /// This is the only URL member with a setter, so the API base address can change at run
        /// time while the other endpoints are read-only.
        /// </summary>
        string ApiBaseUrl { get; set; }
        string FieldCompanyConfigUrl(int fieldCompanyId);
        string ReturnsConditioningUrl();
        string ReturnLabelOrderUrl();
        string ReturnLabelListUrl(int fieldCompanyId);
        string SubmitCollectionUrl();
        string SiteDetailsUrl(int siteId);
        string SiteDoorLockInfosForLocksUrl();
        string SiteSearchUrl(string criteria);
        string AllDeliveriesUrl();
        string LatestDeliveriesUrl();
        string DynamicAccessConfigurationUrl(int fieldUserId);
        string Secret { get; }
        string ClientId { get; }
        string Scopes { get; }
        string Environment { get;  }
        string PasswordResetUrl { get; }
        string HelpPageUrl { get; }
        string ApplockerAvailableKeysUrl(int fieldPersonId);
        string KonnectLockerEventsUrl();
        string SeldavanLockerActivityUrl();
        string SeldavanAnonymousLockerActivityUrl();
        string SeldavanRecordAppLockerDoorActivityUrl();
        string SeldavanLockerStatesUrl();
        string AppCenterSecret { get; }
        /// <summary>
        /// This value is whole milliseconds, while the two duration values below are doubles.
        /// </summary>
        int LockOpeningDelayInMilliseconds { get; }
        double DoorScanTotalDurationMilliseconds { get; }
        double DoorOpeningTimeoutDurationMilliseconds { get; }
        string MonkeyCacheApplicationId { get; }
        string DynamicImageScanConfigurationUrl(int fieldCompanyId);
        string SettingsGetUrl();
        string SettingsPutUrl();
        string LogFilesPrefix { get; }
        string CrashLogArchiveFileName { get; }
        string LogFilesSearchPattern { get; }
        string DbArchiveFileName { get; }
        string DbFilesSearchPattern { get; }
        /// <summary>
        /// These cap log files: the maximum size in bytes and how many files are kept.
        /// </summary>
        int LogFileMaxFileSizeInBytes { get; }
        int LogFileRetainedFileCountLimit { get; }
        /// <summary>
        /// Builds the URL for an over-the-air delivery from a company code and a collection code.
        /// </summary>
        string OtaGetDeliveryUrl(string companyCode, string collectionCode);
    }
}
