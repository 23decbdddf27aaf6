/*
 * Holds the settings shared by every environment: client credentials, service base URLs, logging
 * and file-naming defaults, and door timing values. It builds each endpoint URL on demand by
 * appending a fixed path to ApiBaseUrl or OAuthUrl. The constructor fills in the
 * environment-independent defaults. Each subclass constructor runs after it and assigns the
 * environment-specific values, and it can also replace a default, as ProductionConfiguration does
 * with LogLevel. URLs are built at call time, so changing ApiBaseUrl or OAuthUrl changes every URL
 * returned afterwards.
 */
using System;
using Newtonsoft.Json;
using EvdaFen.Common.Encryption;

namespace EvdaFen.SelfServe.App.Common.Config
{
    public abstract class AppConfigurationBase : IAppConfiguration, IEncryptionProviderConfiguration
    {
        // Logging
        public Logging.LogLevel LogLevel { get; internal set; }

        /// <summary>
        /// Unlike most settings here, EncryptionKey has a public setter; the internal setters can
        /// only be used by code in this assembly, such as the environment subclasses.
        /// </summary>
        public string EncryptionKey { get; set; }

        /// <summary>
        /// This is technically the base url to the identity service
        /// This means we construct the entire url for all OAUTH calls
        /// e.g tokenUrl() will be oAuthUrl + "/connect/token"
        /// </summary>
        public string OAuthUrl { get; internal set; }
        /// <summary>
        /// ApiBaseUrl should not end in a slash, because every URL method appends a path that
        /// starts with one; a trailing slash would give a double slash.
        /// </summary>
        public string ApiBaseUrl { get; set; }
        public string AllDeliveriesUrl() => ApiBaseUrl + "/deliveries/all";
        public string LatestDeliveriesUrl() => ApiBaseUrl + "/deliveries/latest";
        /// <summary>
        /// With ApiBaseUrl B and fieldUserId 7 this returns
        /// B/fieldUsers/7/DynamicAccessConfiguration; the id is formatted as a plain integer.
        /// </summary>
        public string DynamicAccessConfigurationUrl(int fieldUserId)
        {
            return $"{ApiBaseUrl}/fieldUsers/{fieldUserId}/DynamicAccessConfiguration";
        }

        public string Secret { get; internal set; }
        public string ClientId { get; internal set; }
        public string Scopes { get; internal set; }
        public string Environment { get; internal set; }
        public string PasswordResetUrl { get; internal set; }

        public string HelpPageUrl { get; internal set; }

        public string ApplockerAvailableKeysUrl(int fieldPersonId)
        {
            return $"{ApiBaseUrl}/keysForFieldPerson/{fieldPersonId}";
        }

        public string KonnectLockerEventsUrl()
        {
            return ApiBaseUrl + "/appLockerEvents";
        }

        public string SeldavanLockerActivityUrl()
        {
            return ApiBaseUrl + "/sendAppLockerActivity";
        }
        
        public string SeldavanAnonymousLockerActivityUrl()
        {
            return ApiBaseUrl + "/sendAnonymousAppLockerActivity";
        }
        
        public string SeldavanRecordAppLockerDoorActivityUrl()
        {
            return ApiBaseUrl + "/recordAppLockerActivity";
        }

        public string SeldavanLockerStatesUrl()
        {
            return ApiBaseUrl + "/locker-states";

        }

        /// <summary>
        /// The four identity endpoints are built from OAuthUrl, not ApiBaseUrl; with OAuthUrl O,
        /// TokenUrl returns O/connect/token.
        /// </summary>
        public string TokenUrl() => OAuthUrl + "/connect/token";
        public string LogoutUrl() => OAuthUrl + "/connect/endsession";
        public string UserInfoUrl() => OAuthUrl + "/connect/userinfo";
        public string TokenRevocationUrl() => OAuthUrl + "/connect/revocation";


        public string FieldCompanyConfigUrl(int fieldCompanyId)
        {
            return $"{ApiBaseUrl}/fieldcompanyconfiguration/{fieldCompanyId}";
        }

        public string ReturnsConditioningUrl()
        {
            return ApiBaseUrl + "/returnconditioning";
        }

        public string ReturnLabelOrderUrl()
        {
            return ApiBaseUrl + "/returnlabelorder";
        }

        public string ReturnLabelListUrl(int fieldCompanyId)
        {
            return $"{ApiBaseUrl}/returnlabelsforfieldcompany/{fieldCompanyId}";
        }

        public string SubmitCollectionUrl()
        {
            return ApiBaseUrl + "/collectItems";
        }
        public string SiteDetailsUrl(int siteId)
        {
            return $"{ApiBaseUrl}/site/{siteId}";
        }

        /// <summary>
        /// The criteria text is percent-encoded before it goes into the query, so "A&amp;B 1"
        /// becomes crit=A%26B%201 and cannot add extra query parameters.
        /// </summary>
        public string SiteSearchUrl(string criteria)
        {
            return ApiBaseUrl + "/site/search?crit=" + Uri.EscapeDataString(criteria);
        }
        public string DynamicImageScanConfigurationUrl(int fieldCompanyId)
        {
            return $"{ApiBaseUrl}/DynamicScanImage/{fieldCompanyId}";
        }

        public string SiteDoorLockInfosForLocksUrl()
        {
            return ApiBaseUrl + "/Doors";
        }

        /// <summary>
        /// Reads settings with target fixed at 0 in the query string, while SettingsPutUrl uses the
        /// same path with no query.
        /// </summary>
        public string SettingsGetUrl()
        {
            return ApiBaseUrl + "/Settings?target=0";
        }

        public string SettingsPutUrl()
        {
            return ApiBaseUrl + "/Settings";
        }


        public string AppCenterSecret { get; internal set; }

        /// <summary>
        /// Fixed at 3000 ms (3 s) for every environment; it has no setter, so a subclass cannot
        /// change it.
        /// </summary>
        public int LockOpeningDelayInMilliseconds => 3000;

        public double DoorScanTotalDurationMilliseconds { get; internal set; }

        public double DoorOpeningTimeoutDurationMilliseconds { get; internal set; }

        public string LogFilesPrefix { get; internal set; }
        public string CrashLogArchiveFileName { get; internal set; }
        public string LogFilesSearchPattern { get; internal set; }
        public string DbArchiveFileName { get; internal set; }
        public string DbFilesSearchPattern { get; internal set; }

        /// <summary>
        /// Both codes are inserted into the query string exactly as given, so callers should pass
        /// values that need no URL escaping.
        /// </summary>
        public string OtaGetDeliveryUrl(string companyCode, string collectionCode)
        {
            return ApiBaseUrl + "/deliveries?companyCode=" + companyCode + "&collectionCode=" + collectionCode;
        }

        public int LogFileMaxFileSizeInBytes { get; internal set; }

        public int LogFileRetainedFileCountLimit { get; internal set; }

        // Cache
        public string MonkeyCacheApplicationId => "SeldavanMobile";

        /// <summary>
        /// Runs before any subclass constructor, so the values set here are defaults that a
        /// subclass may overwrite; credentials and base URLs stay null until a subclass assigns
        /// them.
        /// </summary>
        public AppConfigurationBase()
        {
            LogLevel = Logging.LogLevel.Verbose;
            // The scopes are one space-separated string, which is the form an OAuth scope
            // parameter takes.
            Scopes = "openid self_serve_api profile offline_access address field_company";
            HelpPageUrl = "https://wiki.service.example/display/BTM/Seldavan+Mobile+App+Help";
            // A door scan gets 5 s in total and a door opening times out after 30 s; both values
            // are milliseconds held as doubles.
            DoorScanTotalDurationMilliseconds = 5000.0;
            DoorOpeningTimeoutDurationMilliseconds = 30000.0;
            LogFilesPrefix = "SeldavanMobileLog";
            CrashLogArchiveFileName = "SeldavanMobileCrashLog.zip";
            // The pattern is LogFilesPrefix followed by *, so it matches every log file whose name
            // starts with that prefix.
            LogFilesSearchPattern = "SeldavanMobileLog*";
            DbArchiveFileName = "SeldavanMobileDatabase.zip";
            DbFilesSearchPattern = "*.db3";
            // Each log file is capped at 50000 bytes, about 49 KB, and at most 2 files are kept.
            LogFileMaxFileSizeInBytes = 50000;
            LogFileRetainedFileCountLimit = 2;
        }

    }        
}
