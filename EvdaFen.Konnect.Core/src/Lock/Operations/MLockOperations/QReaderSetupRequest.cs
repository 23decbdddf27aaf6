/*
 * Turns a reader Config into an ordered batch of QReaderCommandRequest sub-requests that share one
 * encryption key, lock, user and key. The write command is always queued first, then the optional
 * PIN, RFID scan time and antenna tables, then the comms type and its credentials. The AddRequest
 * overloads turn each value into a byte payload, and Execute hands the whole batch to an
 * MLockDoor's controller.
 */
using System.Linq;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.QReader;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class QReaderSetupRequest : CustomOperationRequest
    {
        readonly string encryptionKey;
        /// <summary>
        /// Reader command bytes for this setup sequence; the comms credential commands come from
        /// Consts.
        /// </summary>
        const byte SET_RFID_ANTENNA_CFG = 0x11;
        const byte SET_COMMS_TYPE = 0x15;
        const byte WRITE_COMMAND = 0x18;
        const byte SET_PIN = 0x10;
        const byte SET_RFID_SCAN_TIME = 0x12;

        public QReaderSetupRequest(int lockId, int userId, string key, string encryptionKey, Config config) : base(lockId, userId, key)
        {
            this.encryptionKey = encryptionKey;

            // Queued every time, with an empty payload, ahead of any setting.
            AddRequest(WRITE_COMMAND);

            // A null, empty or whitespace-only PIN sends no PIN command.
            if (!string.IsNullOrWhiteSpace(config.Pin))
            {
                AddRequest(SET_PIN, config.Pin);
            }

            if (config.Rfid != null)
            {
                // A zero or negative scan time is not sent; a positive one goes out as the bytes
                // from LockUtils.GetBytes.
                if (config.Rfid.ScanTimePerAntenna > 0)
                {
                    AddRequest(SET_RFID_SCAN_TIME, config.Rfid.ScanTimePerAntenna);
                }
                // Each door's antenna table becomes its own command.
                if (config.Rfid.Doors != null)
                {
                    foreach (var doorConfig in config.Rfid.Doors)
                    {
                        AddRequest(doorConfig);
                    }
                }
            }

            // None sends no comms commands at all, so the reader's stored credentials stay as
            // they were.
            if (config.CommsType != CommsType.None)
            {
                // The enum value is cast to one byte to form the payload.
                AddRequest(SET_COMMS_TYPE, (byte)config.CommsType);

                // Every other comms type, and Wifi without complete Wifi details, takes the modem
                // branch, which sends the APN, user name and password only when modem details are
                // present.
                if (config.CommsType == CommsType.Wifi && config.HaveWifiDetails())
                {
                    AddRequest(Consts.QREADER_SET_COMMS_SET_WIFI_SSID_COMMAND, config.Wifi.SSID);
                    AddRequest(Consts.QREADER_SET_COMMS_SET_WIFI_PASSWORD_COMMAND, config.Wifi.Password);
                }
                else
                {
                    if (config.HaveModemDetails())
                    {
                        AddRequest(Consts.QREADER_SET_COMMS_SET_GPRS_APN_COMMAND, config.Gprs.Apn);
                        AddRequest(Consts.QREADER_SET_COMMS_SET_GPRS_APN_USERNAME_COMMAND, config.Gprs.Username);
                        AddRequest(Consts.QREADER_SET_COMMS_SET_GPRS_APN_PASSWORD_COMMAND, config.Gprs.Password);
                    }
                }
            }
        }

        void AddRequest(byte command)
        {
            // LockId falls back to 0 when unset, and each sub-request creates its own Result in
            // its constructor.
            Add(new QReaderCommandRequest(LockId.GetValueOrDefault(), UserId, Key, encryptionKey, command));
        }

        void AddRequest(byte command, byte[] data)
        {
            Add(new QReaderCommandRequest(LockId.GetValueOrDefault(), UserId, Key, encryptionKey, command, data));
        }

        void AddRequest(byte command, byte data)
        {
            Add(new QReaderCommandRequest(LockId.GetValueOrDefault(), UserId, Key, encryptionKey, command, new[] { data }));
        }

        void AddRequest(byte command, int data)
        {
            AddRequest(command, LockUtils.GetBytes(data));
        }

        void AddRequest(byte command, string text)
        {
            // Each character becomes one byte from its code, so "ab" gives 0x61 0x62;
            // Convert.ToByte throws OverflowException for a character above 255, and a null text
            // throws at text.Length.
            var bytes = Enumerable.Range(0, text.Length).Select(x => System.Convert.ToByte(text[x])).ToArray();
            AddRequest(command, bytes);
        }

        /// <summary>
        /// The payload is the door index, the antenna count, then one port and mux pair per
        /// antenna, so a door with two antennas yields index, 2, port1, mux1, port2, mux2. Antennas
        /// is enumerated twice, once to count and once to append.
        /// </summary>
        void AddRequest(DoorConfig doorConfig)
        {
            var data = ByteArrayBuilder.Create().Append(doorConfig.Index)
                .Append(doorConfig.Antennas.Count());
            foreach (var antenna in doorConfig.Antennas)
            {
                data.Append(antenna.Port).Append(antenna.Mux);
            }
            AddRequest(SET_RFID_ANTENNA_CFG, data.Build());
        }

        /// <summary>
        /// Lock ids are reset first; only an MLockDoor is accepted, and the batch goes to its
        /// controller.
        /// </summary>
        public override bool Execute(Lock.Locks.Lock @lock)
        {
            ResetLockIds();
            Result = new QReaderSetupResult(this);
            (@lock as MLockDoor)?.MLockController.Execute(this);
            return true;
        }
    }
}
