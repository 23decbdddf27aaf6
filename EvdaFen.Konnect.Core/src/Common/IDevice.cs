using System;
namespace EvdaFen.Konnect.Core.Common
{
    /// <summary>
    /// Device model
    /// </summary>
    public enum DeviceModel
    {
        /// <summary>
        /// Members are numbered by position, so inserting one renumbers every member after it,
        /// including any stored values.
        /// </summary>
        Unknown,
        UnknownAndroid, UnknownIos,
        LG_G5,
        OnePlus6,
        Samsung_Galaxy_Note4, Samsung_Galaxy_S4Mini,
        Vodafone_VFD600,
        Zebra_TC75x,
        iPhone6, iPhone6_Plus, iPhone6s, iPhone6s_Plus, iPhone7, iPhone7_Plus, iPhoneSE,
        UnknownEsp32,
        Esp32_4mb, Esp32_8mb,
    }

    /// <summary>
    /// Device to perform the lock operation
    /// </summary>
    public interface IDevice 
    {
        /// <summary>
        /// Universally Unique Identifier
        /// </summary>
        /// <value>The uuid.</value>
        string Uuid { get; }
        /// <summary>
        /// iOS/Android
        /// </summary>
        /// <value>The platform.</value>
        Platform Platform { get; }
        /// <summary>
        /// Manufacturer
        /// </summary>
        /// <value>The manufacturer.</value>
        string Manufacturer { get; }
        /// <summary>
        /// Model
        /// </summary>
        /// <value>The model.</value>
        string Model { get; }
        /// <summary>
        /// Version
        /// </summary>
        /// <value>The version.</value>
        string Version { get; }
        /// <summary>
        /// Device model
        /// </summary>
        /// <value>The device model.</value>
        DeviceModel DeviceModel { get; }
        /// <summary>
        /// Serial number
        /// </summary>
        /// <value>The serial number.</value>
        string SerialNumber { get; }
        /// <summary>
        /// true if is iOS / Android simulator / emulator</summary>
        /// <value><c>true</c> if is virtual; otherwise, <c>false</c>.</value>
        bool IsVirtual { get; }

        /// <summary>
        /// Enables the location services.
        /// </summary>
        void EnableLocationServices();
    }

    /// <summary>
    /// iOS/Android
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// Unknown is the default. Members are numbered by position, so inserting one renumbers the
        /// rest.
        /// </summary>
        Unknown,
        Test,
        Android,
        Ios,
        Esp32,
    }
}
