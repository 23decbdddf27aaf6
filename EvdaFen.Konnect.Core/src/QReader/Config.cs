using System.Collections.Generic;

namespace EvdaFen.Konnect.Core.QReader
{
    /// <summary>
    /// QReader configuration.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Authentication PIN used by Logistics for REST calls.
        /// </summary>
        public string Pin { get; set; }

        /// <summary>
        /// The communications method to use for data connection.
        /// </summary>
        public CommsType CommsType { get; set; }

        /// <summary>
        /// WiFi connection information.
        /// </summary>
        public WifiConfig Wifi { get; set; }

        /// <summary>
        /// GPRS connection information.
        /// </summary>
        public GprsConfig Gprs { get; set; }

        /// <summary>
        /// QReader RFID scanner configuration.
        /// </summary>
        public RfidConfig Rfid { get; set; }

        /// <summary>
        /// QReader environment to communicate with (Default, Production).
        /// </summary>
        public Environment? Environment { get; set; }

        /// <summary>
        /// Custom API URL (for internal testing).
        /// </summary>
        public string CustomApiUrl { get; set; }

        /// <summary>
        /// Checks for Wifi credentials being populated.
        /// </summary>
        /// <returns><c>true</c> if the SSID and Password are populated.</returns>
        public bool HaveWifiDetails()
        {
            // The SSID and the password must both be non-blank.
            return Wifi != null && !string.IsNullOrWhiteSpace(Wifi.SSID) && !string.IsNullOrWhiteSpace(Wifi.Password);
        }

        /// <summary>
        /// Checks for GPRS credentials being populated.
        /// </summary>
        /// <returns><c>true</c> if the APN value is populated.</returns>
        public bool HaveModemDetails()
        {
            // Only the APN is required. Username and password may be empty.
            return Gprs != null && !string.IsNullOrWhiteSpace(Gprs.Apn);
        }
    }

    /// <summary>
    /// Wifi connection details.
    /// </summary>
    public class WifiConfig
    {
        /// <summary>
        /// Wifi network name.
        /// </summary>
        public string SSID { get; set; }

        /// <summary>
        /// Wifi key.
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// GPRS connection details.
    /// </summary>
    public class GprsConfig
    {
        /// <summary>
        /// Access Point name.
        /// </summary>
        public string Apn { get; set; }

        /// <summary>
        /// AP username.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// AP password.
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// QReader RFID Scanner configuration.
    /// </summary>
    public class RfidConfig
    {
        /// <summary>
        /// Amount of time to allow for a tag read until it moves onto the next antenna.
        /// </summary>
        public int ScanTimePerAntenna { get; set; }

        /// <summary>
        /// The default scan type to use when none is specified.
        /// </summary>
        public RfidScanType DefaultScanType { get; set; }

        /// <summary>
        /// Available door configurations.
        /// </summary>
        public IEnumerable<DoorConfig> Doors { get; set; }
    }

    /// <summary>
    /// Door antenna configuration.
    /// </summary>
    public class DoorConfig
    {
        /// <summary>
        /// QReader door index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Antenna configuration.
        /// </summary>
        public IEnumerable<AntennaConfig> Antennas { get; set; }
    }

    /// <summary>
    /// QReader Antenna translation mapping.
    /// </summary>
    public class AntennaConfig
    {
        /// <summary>
        /// Port on QReader RFID board.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Mux on QReader RFID board.
        /// </summary>
        public int Mux { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // The leading tab indents each antenna line under its door when lines are listed.
            return $"\tPort={Port}, MUX={Mux}";
        }
    }
}
