/*
 * Older order list categories numbered 1 to 8; System is imported for the Obsolete attribute,
 * which makes the compiler warn wherever the type is used and points to FieldPersonOrderType.
 */
using System;

namespace EvdaFen.Enums
{
    /// <summary>
    /// Obsolete. 
    /// Should use FieldPersonOrderType
    /// + FieldPersonOrderStatus instead
    /// </summary>
    [Obsolete("Use EvdaFen.Enums.FieldPersonOrderType instead")]
    public enum FieldPersonOrdersType
    {
        All = 1,
        DueToday = 2,
        DueAllDays = 3,
        Processed = 4,
        Authorisation = 5,
        Authorised = 6,
        ThirdPartyWaiting = 7,
        ThirdPartyExtracted = 8,
    }
}
