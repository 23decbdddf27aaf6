/*
 * Kinds of lock and access-code events. The StringEnumConverter attribute makes Json.NET write and
 * read each value by its member name, not its number, so renaming a member changes the JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvdaFen.Konnect.Core.Events
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum EventType
    {
        Custom = 0,
        DoorUnlocked = 1,
        DoorLocked = 2,
        LogsRetrieved = 3,
        StatusUpdate = 4,
        SyncFailed = 5,
        DoorConnectFail = 6,
        AccessCodeChangeInitiated = 7,
        AccessCodeChanged = 8,
        AccessCodeChangeFailedChecksum = 9,
        LockSessionExpired = 10
    }
}
