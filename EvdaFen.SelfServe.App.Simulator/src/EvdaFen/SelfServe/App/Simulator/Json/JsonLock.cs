/*
 * Describes one simulated lock as read from JSON, with enums taken by name and most fields
 * optional so the JSON can leave them out.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvdaFen.SelfServe.App.Simulator.Json
{
    public class JsonLock
    {
        /// <summary>
        /// Required.Always makes Newtonsoft throw when LockId or MasterDoorKey is absent, which the
        /// deserialiser turns into an empty list.
        /// </summary>
        [JsonProperty("LockId", Required = Required.Always)]
        public int LockId { get; set; }

        [JsonProperty("MasterDoorKey", Required = Required.Always)]
        public string MasterDoorKey { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DoorSize Size { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DynamicLockerState DynamicLockerState { get; set; }

        public string EngineerKey { get; set; }
        public string CarrierFreeDoorKey { get; set; }
        public string FieldCompanyFreeDoorKey { get; set; }
        public string EncryptionKey { get; set; }
        /// <summary>
        /// Zero when absent; Build applies only positive values.
        /// </summary>
        public int CloseAfter { get; set; }
        /// <summary>
        /// Null when absent, which leaves the builder's own initial open state in place.
        /// </summary>
        public bool? IsOpen { get; set; }
        public string CompanyCode { get; set; }
        public string CollectionCode { get; set; }
    }
}
