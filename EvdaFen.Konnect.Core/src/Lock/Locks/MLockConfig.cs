/*
 * Packs an MLock controller configuration into one byte: the mode in bit indexes 0–2 and the
 * address offset in 3–6, with bit 7 untouched by these properties. MaxDoors and MaxOpenDoors are
 * fixed per mode, and Value gives the packed byte back.
 */
using EvdaFen.Konnect.Core.Common;
using System;
using System.Collections;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public class MLockConfig
    {
        /// <summary>
        /// Eight bits, all false until a constructor or setter changes them; the byte constructor
        /// replaces the array with that byte's bits.
        /// </summary>
        private BitArray data = new BitArray(8);

        public MLockConfig(MLockMode mode, int addressOffset)
        {
            this.Mode = mode;
            this.AddressOffset = addressOffset;
        }

        public MLockConfig(byte data)
        {
            this.data = new BitArray(new byte[1] { data });
        }

        public MLockMode Mode
        {
            get
            {
                return (MLockMode)this.data.GetNumber(0, 3);
            }

            set
            {
                // Values above 7 are clamped to 7, so they fit in three bits.
                BitArray bits = new BitArray(new int[] { Math.Min((int)value, 7) });
                // Set directly so that we don't risk overflowing the other bits
                data[0] = bits[0];
                data[1] = bits[1];
                data[2] = bits[2];
            }
        }

        public int AddressOffset
        {
            get
            {
                return this.data.GetNumber(3, 4);
            }

            set
            {
                // Offsets above 15 are clamped to 15; setting 3 writes true, true, false, false
                // into indexes 3 to 6.
                BitArray bits = new BitArray(new int[] { Math.Min(value, 15) });
                // Set directly so that we don't risk overflowing the other bits
                data[3] = bits[0];
                data[4] = bits[1];
                data[5] = bits[2];
                data[6] = bits[3];
            }
        }

        public int MaxDoors
        {
            get
            {
                switch (this.Mode)
                {
                    case MLockMode.Mode1:
                        { return 32; }
                    case MLockMode.Mode2:
                        { return 16; }
                    case MLockMode.Mode3:
                        { return 48; }
                    case MLockMode.Mode4:
                        { return 128; }
                    case MLockMode.Mode5:
                    case MLockMode.Mode6:
                        { return 255; }
                }

                // Any mode not listed yields 0, which MLock turns into a door count of 0.
                return 0;
            }
        }

        public int MaxOpenDoors
        {
            get
            {
                switch (this.Mode)
                {
                    case MLockMode.Mode1:
                        { return 32; }
                    case MLockMode.Mode2:
                        { return 16; }
                    case MLockMode.Mode3:
                        { return 48; }
                    case MLockMode.Mode4:
                        { return 128; }
                    // Only Mode5 and Mode6 differ from MaxDoors here, allowing 16 and 6 open doors
                    // out of 255.
                    case MLockMode.Mode5:
                        { return 16; }
                    case MLockMode.Mode6:
                        { return 6; }
                }

                return 0;
            }
        }

        public byte Value {
            get {
                return data.ToByte();
            } 
        }
    }
}
