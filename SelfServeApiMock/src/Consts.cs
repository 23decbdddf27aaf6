/*
 * Holds fixed strings for the mock: scenario names, each a base value with signed-in or
 * numbered-step variants, and two JSON bodies, a token response and a user-profile response, whose
 * company and person ids match the objects built in Data.
 */
namespace SelfServeApiMock
{
    public class Consts
    {
        /// <summary>
        /// These are static readonly fields rather than const, so they cannot be used as switch
        /// case labels or attribute arguments; compare them with equality checks instead.
        /// </summary>
        public static readonly string Scenario_KevRented = "scenario_testuserrented";   // test user, no signed in user
        public static readonly string Scenario_KevRented_SignedIn = "scenario_testuserrented_signedin";   // test user, test user signed in

        public static readonly string Scenario_Thin7050 = "scenario_thin7050";   // test user, no signed in user
        public static readonly string Scenario_Thin7050_SignedIn = "scenario_thin7050_signedin"; // test user, test user signed in

        /// <summary>
        /// Unlike the entries above, these use hyphens and have no scenario_ prefix, so matching by
        /// prefix would miss them; their step values also lack the -scenario suffix.
        /// </summary>
        public static readonly string Scenario_NoDeliveries = "no-deliveries-scenario";
        public static readonly string Scenario_NoDeliveries_Step2 = "no-deliveries-step2";

        public static readonly string Scenario_NoSite = "no-site-scenario";
        public static readonly string Scenario_NoSite_Step2 = "no-site-step2";
        public static readonly string Scenario_NoSite_Step3 = "no-site-step3";

        /// <summary>
        /// Token response in the usual OAuth 2.0 shape; expires_in is in seconds, so 3600 means the
        /// token lasts one hour.
        /// </summary>
        public static readonly string SignInResult = @"{
                ""access_token"": ""<access-token>"",
                ""expires_in"": 3600,
                ""token_type"": ""Bearer"",
                ""refresh_token"": ""<refresh-token>""
            }";

        /// <summary>
        /// Every value here is a JSON string, including the numeric ids and the suspended flag, so
        /// readers must parse them. field_company_id and field_person_id match FieldCompanyId in
        /// GetFieldCompanyOnlyFools and AppLockerUserId in GetKeys.
        /// </summary>
        public static readonly string UserInfoResult = @"{
                ""given_name"": ""Sample"",
                ""family_name"": ""Engineer"",
                ""name"": ""Sample Engineer"",
                ""email"": ""sample.engineer@example.com"",
                ""locale"": ""1"",
                ""country"": ""Great Britain"",
                ""country_id"": ""220"",
                ""site_name"": ""BB1973 Sampletown"",
                ""site_id"": ""118"",
                ""site_address1"": ""1 Example Street"",
                ""site_address2"": ""Example Estate"",
                ""site_town"": ""Sampletown"",
                ""site_postal_code"": ""AB1 2CD"",
                ""site_country"": ""Great Britain"",
                ""site_country_id"": ""220"",
                ""field_company_id"": ""3168"",
                ""field_company_name"": ""Only Fools and Horses"",
                ""field_person_id"": ""3356056"",
                ""suspended"": ""False"",
                ""user_account_id"": ""23168"",
                ""app_box_client_user_identifier"": ""45D9039E-408B-404A-84F6-528D0C0A0A25""
            }";
    }
}
