/*
 * Builds fixed in-memory fixtures for the mock: one field company configuration and the locker
 * keys of one user. Both methods are static and build new objects on every call. They share no
 * state, so they can be called in any order, and a caller can change what it gets back without
 * affecting later calls. The company id and person id used here match field_company_id and
 * field_person_id in Consts.UserInfoResult, which ties all three pieces of data to one user.
 */
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.Enums;
using EvdaFen.SelfServe.Core.AppLocker;
using System;

namespace SelfServeApiMock
{
    /// <summary>
    /// Has no fields or instance members; it only holds the two static factory methods, so it never
    /// needs to be instantiated.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// The company has InstanceId 60 and FieldCompanyId 3168. Collection, locker provisioning
        /// and locker opening are switched on only through their Enabled flags and carry no further
        /// settings.
        /// </summary>
        public static FieldCompanyConfiguration GetFieldCompanyOnlyFools()
        {
            // Return-label ordering defaults to 75 labels, and of the four delivery targets only
            // the locker one is enabled. Both conditioning sections carry the same thirteen
            // conditions, ids 1 to 13, but as separate arrays, so editing one list leaves the
            // other unchanged. Waste conditioning itself is disabled, its container quantities are
            // 0 with capture off, and its DefaultConditionId of 0 is not among the listed ids.
            // WasteDefinitions and TrackingPrefixes are empty arrays rather than null, so code
            // reading them sees zero items without a null check.
            return new FieldCompanyConfiguration()
            {
                InstanceId = 60,
                FieldCompanyId = 3168,
                FieldCompanyName = "Only Fools and Horses",
                Enabled = true,

                ReturnLabelOrdering = new ReturnLabelOrderingConfiguration()
                {
                    Enabled = true,
                    DefaultReturnLabelOrderQuantity = 75,
                    ReturnLabelOrderingEnabled = true,
                    BlackStripOrderingEnabled = false,
                    DeliverToLockerEnabled = true,
                    DeliverToHomeAddressEnabled = false,
                    DeliverToAlternativeAddressEnabled = false,
                    DeliverToAlternativeSiteEnabled = false
                },

                ReturnConditioning = new ReturnConditioningConfiguration()
                {
                    Enabled = true,
                    SerialNumberCaptureMandatory = false,
                    CustomerRefCaptureMandatory = false,

                    ReturnConditions = new ReturnCondition[]
                    {
                        new ReturnCondition() { Id = 1, Description = "Good Stock - Engineer Left" },
                        new ReturnCondition() { Id = 2, Description = "Good Stock - Overstocked" },
                        new ReturnCondition() { Id = 3, Description = "Good Stock - At Request of Stock Team" },
                        new ReturnCondition() { Id = 4, Description="Retrun to MAP - SMETS 2 Exchange" },
                        new ReturnCondition() { Id = 5, Description="Waste" },
                        new ReturnCondition() { Id = 6, Description="Warranty - Physical Fault - Missing Component" },
                        new ReturnCondition() { Id = 7, Description="Warranty - Physical Fault - Broken Component" },
                        new ReturnCondition() { Id = 8, Description="Warranty - Physical Fault - Un-Responsive Asset" },
                        new ReturnCondition() { Id = 9, Description="Warranty - Physical Fault - Not Recording Usage" },
                        new ReturnCondition() { Id = 10, Description="Comms Fault - Loss of HAN" },
                        new ReturnCondition() { Id = 11, Description="Comms Fault - No WAN" },
                        new ReturnCondition() { Id = 12, Description="Comms Fault - Asset Bricked" },
                        new ReturnCondition() { Id = 13, Description="Comms Fault - Unable to Pair" }
                    }
                },

                WasteReturnConditioning = new WasteReturnConditioningConfiguration()
                {
                    Enabled = false,
                    SerialNumberCaptureMandatory = false,
                    CustomerRefCaptureMandatory = false,

                    ContainerQuantityCaptureEnabled = false,
                    ContainerDefaultQuantity = 0,
                    ContainerMaxQuantity = 0,

                    ConditionCaptureEnabled = true,
                    DefaultConditionId = 0,
                    ReturnConditions = new ReturnCondition[]
                    {
                        new ReturnCondition() { Id = 1, Description = "Good Stock - Engineer Left" },
                        new ReturnCondition() { Id = 2, Description = "Good Stock - Overstocked" },
                        new ReturnCondition() { Id = 3, Description = "Good Stock - At Request of Stock Team" },
                        new ReturnCondition() { Id = 4, Description="Retrun to MAP - SMETS 2 Exchange" },
                        new ReturnCondition() { Id = 5, Description="Waste" },
                        new ReturnCondition() { Id = 6, Description="Warranty - Physical Fault - Missing Component" },
                        new ReturnCondition() { Id = 7, Description="Warranty - Physical Fault - Broken Component" },
                        new ReturnCondition() { Id = 8, Description="Warranty - Physical Fault - Un-Responsive Asset" },
                        new ReturnCondition() { Id = 9, Description="Warranty - Physical Fault - Not Recording Usage" },
                        new ReturnCondition() { Id = 10, Description="Comms Fault - Loss of HAN" },
                        new ReturnCondition() { Id = 11, Description="Comms Fault - No WAN" },
                        new ReturnCondition() { Id = 12, Description="Comms Fault - Asset Bricked" },
                        new ReturnCondition() { Id = 13, Description="Comms Fault - Unable to Pair" }
                    },

                    WasteDefinitions = new WasteDefinition[]
                    {

                    }
                },

                Collection = new CollectionConfiguration()
                {
                    Enabled = true
                },

                AppBoxProvisioning = new AppBoxProvisioningConfiguration()
                {
                    Enabled = true
                },

                AppBoxOpening = new AppBoxOpeningConfiguration()
                {
                    Enabled = true
                },

                TrackingPrefixes = new string[]
                {
                }
            };
        }


        /// <summary>
        /// Returns a fresh list of eight keys for user 3356056. The list holds four site Access
        /// keys, then one each of MasterKey, FieldManager, Service and CrewAccess, in that order.
        /// Only the FieldManager key has an expiry later than the minimum value and a nonzero
        /// SharedFromFieldPersonId, so it is the one entry where code that filters on expiry or on
        /// a shared-from person will behave differently.
        /// </summary>
        public static AppLockerUserKeys GetKeys()
        {
            // DateTimeOffset.Parse keeps each expiry's own zero offset, so the earliest-date strings
            // equal DateTimeOffset.MinValue whatever the machine's time zone.
            return new AppLockerUserKeys()
            {
                AppLockerUserId = 3356056,
                AppLockerKeys = new System.Collections.Generic.List<AppLockerKey>()
                {
                    new AppLockerKey
                    {
                        // The site keys cover two sites: 46497 with door 1, and 46519 with doors 2
                        // to 4 on consecutive locks 4066 to 4068, so grouping by SiteId yields one
                        // key and three keys. In each site key DoorConfigurationId equals
                        // DoorNumber. The four keys after them carry no site, with 0 for every
                        // numeric site and door field and null for the external id and display
                        // name. None of these site ids equals the site_id in
                        // Consts.UserInfoResult.
                        SiteId = 46497,
                        SiteExternalId = "14100",
                        SiteDisplayName = "AB14100 TH ThinMK ",
                        DoorConfigurationId = 1,
                        DoorNumber = 1,
                        LockId = 6965,
                        ExpiryTime = DateTimeOffset.Parse("0001-01-01T00:00:00+00:00"),
                        KeyType = AppLockerKeyTypes.Access,
                        SharedFromFieldPersonId = 0
                    },
                    new AppLockerKey
                    {
                        SiteId = 46519,
                        SiteExternalId = "14119",
                        SiteDisplayName = "AB14119 Peckham",
                        DoorConfigurationId = 2,
                        DoorNumber = 2,
                        LockId = 4066,
                        ExpiryTime = DateTimeOffset.Parse("0001-01-01T00:00:00+00:00"),
                        KeyType = AppLockerKeyTypes.Access,
                        SharedFromFieldPersonId = 0
                    },
                    new AppLockerKey
                    {
                        SiteId = 46519,
                        SiteExternalId = "14119",
                        SiteDisplayName = "AB14119 Peckham",
                        DoorConfigurationId = 3,
                        DoorNumber = 3,
                        LockId = 4067,
                        ExpiryTime = DateTimeOffset.Parse("0001-01-01T00:00:00+00:00"),
                        KeyType = AppLockerKeyTypes.Access,
                        SharedFromFieldPersonId = 0
                    },
                    new AppLockerKey
                    {
                        SiteId = 46519,
                        SiteExternalId = "14119",
                        SiteDisplayName = "AB14119 Peckham",
                        DoorConfigurationId = 4,
                        DoorNumber = 4,
                        LockId = 4068,
                        ExpiryTime = DateTimeOffset.Parse("0001-01-01T00:00:00+00:00"),
                        KeyType = AppLockerKeyTypes.Access,
                        SharedFromFieldPersonId = 0
                    },

                    new AppLockerKey
                    {
                        SiteId = 0,
                        SiteExternalId = null,
                        SiteDisplayName = null,
                        DoorConfigurationId = 0,
                        DoorNumber = 0,
                        LockId = 0,
                        ExpiryTime = DateTimeOffset.Parse("0001-01-01T00:00:00+00:00"),
                        KeyType = AppLockerKeyTypes.MasterKey,
                        SharedFromFieldPersonId = 0
                    },

                    new AppLockerKey
                    {
                        SiteId = 0,
                        SiteExternalId = null,
                        SiteDisplayName = null,
                        DoorConfigurationId = 0,
                        DoorNumber = 0,
                        LockId = 0,
                        ExpiryTime = DateTimeOffset.Parse("2023-01-01T00:00:00+00:00"),
                        KeyType = AppLockerKeyTypes.FieldManager,
                        SharedFromFieldPersonId = 3356260
                    },

                    new AppLockerKey
                    {
                        SiteId = 0,
                        SiteExternalId = null,
                        SiteDisplayName = null,
                        DoorConfigurationId = 0,
                        DoorNumber = 0,
                        LockId = 0,
                        ExpiryTime = DateTimeOffset.Parse("0001-01-01T00:00:00+00:00"),
                        KeyType = AppLockerKeyTypes.Service,
                        SharedFromFieldPersonId = 0
                    },

                    new AppLockerKey
                    {
                        SiteId = 0,
                        SiteExternalId = null,
                        SiteDisplayName = null,
                        DoorConfigurationId = 0,
                        DoorNumber = 0,
                        LockId = 0,
                        ExpiryTime = DateTimeOffset.Parse("0001-01-01T00:00:00+00:00"),
                        KeyType = AppLockerKeyTypes.CrewAccess,
                        SharedFromFieldPersonId = 0
                    },
                }
            };
        }
    }
}
