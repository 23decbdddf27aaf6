namespace EvdaFen.OAuth2.Core
{
    /// <summary>
    /// The signed-in user as the identity server's userinfo endpoint describes them. Every value
    /// arrives as a claim string; each property names its claim.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Each property takes its value from the named claim, not from its own name. Renaming a
        /// property is harmless, but its claim name must match the server's spelling exactly.
        /// </summary>
        [ClaimName("name")]
        public string Name { get; set; }

        [ClaimName("email")]
        public string Email { get; set; }

        [ClaimName("address1")]
        public string Address1 { get; set; }

        [ClaimName("address2")]
        public string Address2 { get; set; }

        [ClaimName("town")]
        public string Town { get; set; }

        [ClaimName("region")]
        public string Region { get; set; }

        [ClaimName("country")]
        public string Country { get; set; }

        [ClaimName("postal_code")]
        public string PostalCode { get; set; }

        /// <summary>
        /// Ids arrive and stay as strings, e.g. a site_id of "42" is not parsed; callers convert as
        /// needed.
        /// </summary>
        [ClaimName("site_id")]
        public string SiteId { get; set; }

        [ClaimName("site_name")]
        public string SiteName { get; set; }

        [ClaimName("site_address1")]
        public string SiteAddress1 { get; set; }

        [ClaimName("site_address2")]
        public string SiteAddress2 { get; set; }

        [ClaimName("site_town")]
        public string SiteTown { get; set; }

        [ClaimName("site_region")]
        public string SiteRegion { get; set; }

        [ClaimName("site_country")]
        public string SiteCountry { get; set; }

        [ClaimName("site_postal_code")]
        public string SitePostalCode { get; set; }

        [ClaimName("default_site_door_id")]
        public string DefaultSiteDoorId { get; set; }

        [ClaimName("field_company_id")]
        public string FieldCompanyId { get; set; }

        [ClaimName("field_company_name")]
        public string FieldCompanyName { get; set; }

        [ClaimName("field_person_id")]
        public string FieldPersonId { get; set; }

        [ClaimName("user_account_id")]
        public string UserAccountId { get; set; }

        [ClaimName("app_box_client_user_identifier")]
        public string AppBoxClientUserIdentifier { get; set; }
    }
}
