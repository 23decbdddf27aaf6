/*
 * Runs an in-process WireMock server on localhost:5001 that answers the self-serve API calls with
 * canned JSON, so the app can run against it without the real service. StartUp creates and starts
 * the server once and keeps it in a static field. It then registers the built-in stubs, and on
 * every call it posts any mappings held in the persistent config to the server's admin endpoint.
 * Stubs match on an HTTP method and a lower-cased substring of the path. Some belong to WireMock
 * scenarios: a sign-in with a particular username moves a scenario to a state, and later stubs
 * answer only in that state, so what a user sees depends on who signed in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core;
using EvdaFen.SelfServe.Core.AppLocker;
using Newtonsoft.Json;
using WireMock.Handlers;
using WireMock.Logging;
using WireMock.Matchers;
using WireMock.Matchers.Request;
using WireMock.Net.StandAlone;
using WireMock.RequestBuilders;
using WireMock.ResponseBuilders;
using WireMock.Server;
using WireMock.Settings;
using WireMock.Util;

namespace SelfServeApiMock
{
    /// <summary>
    /// All state is static, so every caller in the process shares one server and one set of stubs
    /// and scenario states.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Null until the first StartUp. Every Configure method calls Given on it, so they can only
        /// run after StandAloneApp.Start has set it.
        /// </summary>
        private static WireMockServer server = null;
        /// <summary>
        /// Read by StartUp to decide on proxy-and-record settings, and by ConfigureSignIn to decide
        /// on the userinfo proxy stub. Both reads happen after StartUp has reset it.
        /// </summary>
        private static bool s_useProxy = false;

        /// <summary>
        /// Used both as the server's listen URL and as the base of the admin URL in
        /// ConfigureWithJson, so changing it moves both together.
        /// </summary>
        private const string WiremockBaseAddress = "http://localhost:5001";

        /// <summary>
        /// Safe to call more than once. Only the first call starts the server and registers the
        /// built-in stubs. Every call, including repeats, posts the stored mappings again.
        /// persistentConfigService must not be null, because ConfigureWithJson reads its Config.
        /// </summary>
        public static void StartUp(IPersistentConfigService persistentConfigService)
        {
           // Reset before the server check, so the flag is false for both the settings block and
           // the stubs below.
           s_useProxy = false;

            if (server == null)
            {
                // StartAdminInterface must stay true. ConfigureWithJson posts to the
                // /__admin/mappings endpoint that this interface serves.
                var settings = new WireMockServerSettings
                {
                    Urls = new[]
                    {
                       WiremockBaseAddress
                    },
                    StartAdminInterface = true,
                    FileSystemHandler = new XamarinFileSystemFileHandler(),
                    Logger = new WireMockConsoleLogger()
                };

                // When the flag is set, the server gets a target URL for proxying and recording,
                // with recorded mappings saved and written to files.
                if (s_useProxy)
                {
                    settings.ProxyAndRecordSettings = new ProxyAndRecordSettings
                    {
                        Url = "https://qa.selfserve.example/api/selfserve/v1/",
                        SaveMapping = true,
                        SaveMappingToFile = true,
                        SaveMappingForStatusCodePattern = "xxx"
                        
                    };
                }

                // Starts listening on WiremockBaseAddress and returns the server that the
                // Configure methods add stubs to.
                server = StandAloneApp.Start(settings);

                // The built-in stubs are set up once, with the server, before the stored mappings
                // below are posted.
                ConfigureKevRented();
                ConfigureScenarioThin7050();
                ConfigureSignIn();
                ConfigureFieldCompanyConfiguration();
                ConfigureDynamicAccessConfiguration();
                ConfigureKeysForFieldPerson();
                ConfigureSite();
                ConfigureAllDeliveries();
                ConfigureLatestDelivery();
                ConfigureReturnLabelsForFieldCompany();
                ConfigureDynamicScanImage();
                ConfigureDoors();
            }
           
            // Outside the null check, so stored mappings are posted even when the server already
            // existed from an earlier call.
            ConfigureWithJson(persistentConfigService);
        }

        /// <summary>
        /// Serializes the stored WireMock configurations to JSON and posts them to the running
        /// server's admin API, which adds them as mappings. It blocks on .Result, so the caller
        /// waits until the post and the reply read are finished. If the server is unreachable, the
        /// failure surfaces as an exception here.
        /// </summary>
        private static void ConfigureWithJson(IPersistentConfigService persistentConfigService)
        {
            var wiremockAddress = $"{WiremockBaseAddress}/__admin/mappings";

            // A null Config or a null WiremockConfigurations list means nothing is posted. The
            // built-in stubs are still in place.
            if (persistentConfigService.Config != null && persistentConfigService.Config.WiremockConfigurations != null)
            {
                var stubMapping = JsonConvert.SerializeObject(persistentConfigService.Config.WiremockConfigurations);

                if (!string.IsNullOrEmpty(stubMapping))
                {
                    var data = new StringContent(stubMapping, Encoding.UTF8, "application/json");
                    using (var httpClient = new HttpClient())
                    {
                        var task = httpClient.PostAsync(wiremockAddress, data);

                        var response = task.Result.Content.ReadAsStringAsync().Result;
                    }
                }
            }
        }
      
        /// <summary>
        /// Sets up the rented-user flow. A token request whose lower-cased body contains
        /// username=renteduser moves the KevRented scenario to SignedIn. In that state,
        /// dynamicaccessconfiguration answers with AccessGranted false. A keys stub for a single
        /// key is also added.
        /// </summary>
        private static void ConfigureKevRented()
        {
           // The body is lower-cased before matching, so the username is matched in any case. The
           // null check keeps a request with no body from throwing inside the matcher.
           server
               .Given(Request.Create()
                   .WithPath((u) => u.ToLower().Contains("connect/token"))
                    .UsingPost().WithBody((body) => body != null && body.ToLower().Contains("username=renteduser")))
               .InScenario(Consts.Scenario_KevRented)
               .WillSetStateTo(Consts.Scenario_KevRented_SignedIn)
               .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(Consts.SignInResult));



            // Matches only while the KevRented scenario is in its SignedIn state, which only the
            // renteduser sign-in stub above sets.
            server
               .Given(Request.Create()
                   .WithPath((u) => u.ToLower().Contains("dynamicaccessconfiguration"))
                    .UsingGet())
               .InScenario(Consts.Scenario_KevRented)
               .WhenStateIs(Consts.Scenario_KevRented_SignedIn)
               .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody("{\"AccessGranted\": false }"));



            // This key has LockId 2365, DoorConfigurationId 1 and DoorNumber 1, the same values as
            // the first door in ConfigureDoors.
            var keys = new AppLockerUserKeys();
            keys.AppLockerUserId = 3356056;
            keys.AppLockerKeys = new List<AppLockerKey>();
            keys.AppLockerKeys.Add( new AppLockerKey
            {
                SiteId=  46497,
                SiteExternalId = "14100",
                SiteDisplayName = "AB14100 TH ThinMK ",
                DoorConfigurationId = 1,
                DoorNumber = 1,
                LockId = 2365,
                ExpiryTime = DateTime.Parse("2025 -01-01T00:00:00+00:00"),
                KeyType = AppLockerKeyTypes.None,
                SharedFromFieldPersonId = 0,
            });
            var json = JsonConvert.SerializeObject(keys);
            // Not tied to any scenario, so it matches any keysforfieldperson GET, whoever signed
            // in. ConfigureKeysForFieldPerson registers another stub for the same path.
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("keysforfieldperson"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(json));
        }

        /// <summary>
        /// Same pattern as ConfigureKevRented, for username thin7050. Its signed-in state makes
        /// dynamicaccessconfiguration answer with AccessGranted true instead of false.
        /// </summary>
        private static void ConfigureScenarioThin7050()
        {
            server
               .Given(Request.Create()
                   .WithPath((u) => u.ToLower().Contains("connect/token"))
                    .UsingPost().WithBody((body) => body != null && body.ToLower().Contains("username=thin7050")))
               .InScenario(Consts.Scenario_Thin7050)
               .WillSetStateTo(Consts.Scenario_Thin7050_SignedIn)
               .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(Consts.SignInResult));



            // Answers only in the Thin7050 SignedIn state, reached only through the thin7050 token
            // stub just above.
            server
               .Given(Request.Create()
                   .WithPath((u) => u.ToLower().Contains("dynamicaccessconfiguration"))
                    .UsingGet())
               .InScenario(Consts.Scenario_Thin7050)
               .WhenStateIs(Consts.Scenario_Thin7050_SignedIn)
               .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody("{\"AccessGranted\": true }"));

           

        }

        /// <summary>
        /// Stubs the identity endpoints. Certain usernames in the token body make sign-in fail with
        /// 500, 404 or 400. The username nodeliveries starts the NoDeliveries scenario. Any other
        /// token POST gets the standard sign-in result.
        /// </summary>
        private static void ConfigureSignIn()
        {
            //redirect user info to properly hosted to bypass cors
            if (s_useProxy)
            {
                server.Given(Request.Create()
                .WithPath((u) => u.ToLower().Contains("connect/userinfo"))
                .UsingGet())
            .RespondWith(
                        Response.Create()
                                        .WithProxy("https://qa.selfserve.example/identityserver/core"));
            }
          


            // Unlike the scenario sign-ins, these body checks are not lower-cased. For example,
            // username=ServerError does not match this stub and goes on to the catch-all token
            // stub below.
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("connect/token"))
                    .UsingPost().WithBody((body) => body != null && body.Contains("username=servererror")))
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(500));

            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("connect/token"))
                    .UsingPost().WithBody((body) => body != null && body.Contains("username=notfound")))
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(404));


            server
              .Given(Request.Create()
                  .WithPath((u) => u.ToLower().Contains("connect/token"))
                  .UsingPost().WithBody((body) => body != null && body.Contains("username=badrequest")))
              .RespondWith(
                  Response.Create()
                      .WithStatusCode(400));




            // Moves the NoDeliveries scenario to Step2. In that state, ConfigureAllDeliveries
            // returns an empty list.
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("connect/token"))
                    .UsingPost().WithBody((body) => body != null && body.Contains("username=nodeliveries")))
                .InScenario(Consts.Scenario_NoDeliveries)
                .WillSetStateTo(Consts.Scenario_NoDeliveries_Step2)
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(Consts.SignInResult));



            // No body condition, so every token POST matches this stub, including the special
            // usernames above. Those answer with their own codes only when WireMock picks their
            // more specific stub.
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("connect/token"))
                    .UsingPost())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(Consts.SignInResult));

            // Returns the fixed user info for every userinfo GET, with no condition on who signed
            // in.
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("connect/userinfo"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(Consts.UserInfoResult));

        }

        private static void ConfigureFieldCompanyConfiguration()
        {
            // Serialized once at registration, so the body is fixed for the server's lifetime even
            // if Data changes later.
            var json = JsonConvert.SerializeObject(Data.GetFieldCompanyOnlyFools());
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("fieldcompanyconfiguration"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(json));
        }

        /// <summary>
        /// Not scoped to a scenario, so this AccessGranted true body applies to any
        /// dynamicaccessconfiguration GET. The scenario stubs in ConfigureKevRented and
        /// ConfigureScenarioThin7050 match the same path.
        /// </summary>
        private static void ConfigureDynamicAccessConfiguration()
        {
            var accessResult = "{ \"AccessGranted\": true }";
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("dynamicaccessconfiguration"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(accessResult));
        }

        /// <summary>
        /// Serializes Data.GetKeys once, when the stub is registered.
        /// </summary>
        private static void ConfigureKeysForFieldPerson()
        {
            var json = JsonConvert.SerializeObject(Data.GetKeys());
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("keysforfieldperson"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(json));
        }

        /// <summary>
        /// Any GET whose path contains "site" in any case gets this one fixed site. This catches
        /// every path with "site" in it, not only the site endpoint, but a site search (with its
        /// crit parameter) gets the same site in a list.
        /// </summary>
        private static void ConfigureSite()
        {
            var siteResult = @"{
                ""Id"": 20507,
                ""Name"": ""14792 FRAT Park"",
                ""Suspended"": false,
                ""Deleted"": false,
                ""Address"": {
                            ""Line1"": ""14792 FRAT Park"",
                    ""Line2"": ""Sample Lane"",
                    ""Town"": ""Sampleton"",
                    ""Region"": ""West Midlands"",
                    ""PostalCode"": ""ZZ1 1ZZ"",
                    ""Country"": ""Great Britain"",
                    ""CountryId"": 220,
                    ""Latitude"": 50.7963715,
                    ""Longitude"": -1.0649042,
                    ""DistanceFromCommonLocation"": null
                },
                ""SiteType"": 1,
                ""LocationDescription"": ""Behind Sample Rd"",
                ""AccessInformation"": """",
                ""HasAppLockerIdentifier"": true,
                ""ExternalId"": ""14792""
            }";
            // Site id 20507 here matches the SiteId used in ConfigureLatestDelivery and
            // ConfigureDoors, so the canned data stays consistent across endpoints.
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("site"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(siteResult));

            // Site search reads a list of sites, so it gets this site as a one-item list. The
            // crit parameter makes this stub the closer match for the search path.
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("site/search"))
                    .WithParam("crit")
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody("[" + siteResult + "]"));


            //Site eror
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("site"))
                    .UsingGet())

                .InScenario(Consts.Scenario_NoSite)
                .WhenStateIs(Consts.Scenario_NoSite_Step2)
                .WillSetStateTo(Consts.Scenario_NoSite_Step3)
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(500));
        }

        /// <summary>
        /// Registers two sets of data for deliveries/all. Users in the NoDeliveries scenario at
        /// Step2, reached through the nodeliveries sign-in, get an empty JSON array. Every other
        /// request gets two fixed deliveries, each with two items, for the site named
        /// FromApiSite01.
        /// </summary>
        private static void ConfigureAllDeliveries()
        {
            var deliveries = new List<Delivery>() { new Delivery(
             new DateTime(2000, 1, 1),
             new NameAndId { Id = 1, Name = "FromApiSite01" },
             new DeliveryItem[] { new DeliveryItem("API03", "THING 3", "AJE123", true, null, (byte)DoorSizeCategories.XLarge, 1, 3, new DateTime(2000, 1, 2) ),
                                  new DeliveryItem("API04", "THING 4", "AJE456", true, null, (byte)DoorSizeCategories.Large, 1, 3, new DateTime(2000, 1, 2))  }
         ),
          new Delivery(
             new DateTime(1999, 1, 1),
             new NameAndId { Id = 1, Name = "FromApiSite01" },
             new DeliveryItem[] { new DeliveryItem("API01", "THING 1", "SSE123", true, null, (byte)DoorSizeCategories.XLarge, 1, 3, new DateTime(1999, 1, 1) ),
                                  new DeliveryItem("API02", "THING 2", "SSE456", true, null, (byte)DoorSizeCategories.Large, 1, 3, new DateTime(1999, 1, 1))  }
         )};

            // The body is the literal "[]", so the app sees an empty list rather than a 404 or a
            // null.
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("deliveries/all"))
                    .UsingGet())

                .InScenario(Consts.Scenario_NoDeliveries)
                .WhenStateIs(Consts.Scenario_NoDeliveries_Step2)
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody("[]"));

            // Same path with no scenario, so this list is what requests outside the NoDeliveries
            // Step2 state receive.
            var json = JsonConvert.SerializeObject(deliveries);
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("deliveries/all"))
                    .UsingGet())

                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(json));

        }


        /// <summary>
        /// Returns a single DeliveryDetails object, not a list, for any path containing
        /// deliveries/latest. Its SiteId and SiteName match the site stub.
        /// </summary>
        private static void ConfigureLatestDelivery()
        {
            var latest = new DeliveryDetails()
                {
                    DeliveryItemId = 1234,
                    DateTime = new DateTime(2022, 1, 1),
                    SiteName = "14792 FRAT Park",
                    SiteId = 20507,
                    CustRef = "myCustRef",
                    TrackingNUmber ="myTrackingNum",
                    DeliveredSucessfully = true
                };
            var json = JsonConvert.SerializeObject(latest);
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("deliveries/latest"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(json));
        }

        private static void ConfigureReturnLabelsForFieldCompany()
        {
            // The app reads a list of labels, so the one label goes in a list.
            var labels = new List<ReturnLabel> { new ReturnLabel
                {
                    FieldCompanyProductId = 4535398,
                    Sku = "46509",
                    Description = "Return labels - Sample"
                } };
            var json = JsonConvert.SerializeObject(labels);

            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("returnlabelsforfieldcompany"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(json));
        }

        /// <summary>
        /// Answers 204 with no body and no content type. Any image request gets "no content"
        /// instead of data.
        /// </summary>
        private static void ConfigureDynamicScanImage()
        {
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("dynamicscanimage"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(204));
        }

        /// <summary>
        /// Returns three doors at site 20507 (door numbers 1, 3 and 5). Door 1 carries LockId 2365,
        /// the lock in the KevRented key. The JSON is sent as a raw string, not serialized from a
        /// model.
        /// </summary>
        private static void ConfigureDoors()
        {
            var doors = @"[ {
                    ""SiteId"": 20507,
                    ""SiteName"": ""14792 FRAT Park"",
                    ""SiteExternalId"": ""14792"",
                    ""DoorNumber"": 1,
                    ""DoorId"": """",
                    ""DoorConfigurationId"": 1,
                    ""LockId"": 2365,
                    ""FieldSupportDoorConfiguration"": 5,
                    ""AssignedFieldCompanyId"": null,
                    ""DoorSize"": {
                        ""HeightMM"": 1090,
                        ""WidthMM"": 400,
                        ""DepthMM"": 720,
                        ""Description"": ""App Box Half Door"",
                        ""Category"": 200
                    }
                }
                ,
                {   
                    ""SiteId"": 20507,
                    ""SiteName"": ""14792 FRAT Park"",
                    ""SiteExternalId"": ""14792"",
                    ""DoorNumber"": 3,
                    ""DoorId"": """",
                    ""DoorConfigurationId"": 3,
                    ""LockId"": 6576,
                    ""FieldSupportDoorConfiguration"": 5,
                    ""AssignedFieldCompanyId"": null,
                    ""DoorSize"": {
                        ""HeightMM"": 610,
                        ""WidthMM"": 721,
                        ""DepthMM"": 722,
                        ""Description"": ""App Box Medium"",
                        ""Category"": 200
                    }
                }
                ,
                {
                    ""SiteId"": 20507,
                    ""SiteName"": ""14792 FRAT Park"",
                    ""SiteExternalId"": ""14792"",
                    ""DoorNumber"": 5,
                    ""DoorId"": """",
                    ""DoorConfigurationId"": 5,
                    ""LockId"": 29347,
                    ""FieldSupportDoorConfiguration"": 5,
                    ""AssignedFieldCompanyId"": null,
                    ""DoorSize"": {
                                ""HeightMM"": 610,
                        ""WidthMM"": 721,
                        ""DepthMM"": 722,
                        ""Description"": ""App Box Medium"",
                        ""Category"": 200
                    }
                }
            ]";
            // Any GET with "doors" anywhere in its lower-cased path matches, including longer
            // paths that only contain that word.
            server
                .Given(Request.Create()
                    .WithPath((u) => u.ToLower().Contains("doors"))
                    .UsingGet())
                .RespondWith(
                    Response.Create()
                        .WithStatusCode(200)
                        .WithHeader("Content-Type", "application/json")
                        .WithBody(doors));
        }
    }
}
