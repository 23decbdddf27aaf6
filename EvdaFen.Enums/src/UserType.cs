/*
 * Older set of user types with explicit integer values, marked obsolete in favour of
 * FieldPersonType.
 */
using System;

namespace EvdaFen.Enums
{
    /// <summary>
    /// Any reference to this enum raises an obsolete-member warning that points callers to
    /// FieldPersonType.
    /// </summary>
    [Obsolete("Consider using FieldPersonType instead - it has a more complete set of values than UserType.")]
    public enum UserType
    {
        EvdafenFieldSupport04Ut = 1,
        HaysFieldSupport05 = 2,
        Evdafen020 = 3,
        FieldSupportHeadOfficeUser = 4,
        PreAlertedDeliveries = 5,
        GenericUser024 = 6,
        FslFieldPerson = 7,
        MobileFslFieldPerson = 8,
        GoldfishThirdPartyCarrier = 9,
        GoldfishHeldItems = 10,
        TimedDeliveryCourier = 11,
        TimedDeliveryFieldCompanyEngineer = 12,
        /// <summary>
        /// Value 13 is unassigned, and value 14 is itself marked obsolete, so references to it also
        /// warn.
        /// </summary>
        [Obsolete("The 'Clone of Another Engineer' user type is no longer used by the business.")]
        CloneOfAnotherEngineer = 14,
        System = 15
    }
}
