/*
 * Extension methods that map a user profile to home and site Address objects, join an address into
 * one line, and read numeric ids from the profile's string fields. The address builders return
 * null when their required fields are null, and AsString returns an empty string for a null
 * address.
 */
using System.Collections.Generic;
using System.Linq;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.Core;

namespace EvdaFen.SelfServe.App.Common
{
    public static class UserInfoExtensions
    {
        public static bool HasValidAddress(this UserInfo userInfo)
        {
            // Only null counts as missing; empty strings still pass.
            return userInfo.Address1 != null && userInfo.PostalCode != null && userInfo.Town != null;
        }

        public static Address HomeAddress(this UserInfo userInfo)
        {
            if (HasValidAddress(userInfo))
            {
                var address = new Address
                {
                    Line1 = userInfo.Address1,
                    Line2 = userInfo.Address2,
                    Town = userInfo.Town,
                    Country = userInfo.Country,
                    PostalCode = userInfo.PostalCode,
                    Region = userInfo.Region
                };
                return address;
            }

            return null;
        }

        public static Address SiteAddress(this UserInfo userInfo)
        {
            // Site addresses need only the first line and postal code, so SiteTown may be null
            // here, unlike the home address.
            if (userInfo.SiteAddress1 != null && userInfo.SitePostalCode != null)
            {
                var address = new Address
                {
                    Line1 = userInfo.SiteAddress1,
                    Line2 = userInfo.SiteAddress2,
                    Town = userInfo.SiteTown,
                    Country = userInfo.SiteCountry,
                    PostalCode = userInfo.SitePostalCode,
                    Region = userInfo.SiteRegion
                };
                return address;
            }

            return null;
        }

        public static string AsString(this Address address)
        {
            if (address != null)
            {
                // Order is Line1, Line2, Town, Region, Country, PostalCode; with all six set the
                // result reads "Line1, Line2, Town, Region, Country, PostalCode", and lines
                // failing HasValue leave no empty slot.
                IEnumerable<string> addressLines = (new[] { address.Line1, address.Line2, address.Town, address.Region, address.Country, address.PostalCode }).Where(x => x.HasValue());
                string composedAddress = string.Join(", ", addressLines);
                return composedAddress;
            }
            
            return string.Empty;
        }

        public static bool HasBeenProvisioned(this UserInfo userInfo)
        {
            // Provisioned means the client user identifier passes HasValue.
            return userInfo.AppBoxClientUserIdentifier.HasValue();
        }

        public static int FieldPersonId(this UserInfo userInfo)
        {
            // A blank or whitespace-only value maps to 0 instead of being parsed.
            if (string.IsNullOrWhiteSpace(userInfo.FieldPersonId))
            {
                return 0;
            }

            // If AsInt yields null, reading Value throws InvalidOperationException.
            return userInfo.FieldPersonId.AsInt().Value;
        }

        public static int FieldCompanyId(this UserInfo userInfo)
        {
            // There is no blank check here, unlike FieldPersonId, so an empty value goes straight
            // to AsInt and throws if that yields null.
            return userInfo.FieldCompanyId.AsInt().Value;
        }

        public static int UserAccountId(this UserInfo userInfo)
        {
            return userInfo.UserAccountId.AsInt().Value;
        }
    }
}
