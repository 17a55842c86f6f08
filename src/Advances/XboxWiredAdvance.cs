/*
 * Holds one process-wide copy of a wired Xbox controller's custom configuration and passes reads
 * and writes to SHCustomChannel. The nested rumble record is also used by UltimateWiredAdvance, so
 * changing it changes both record layouts.
 */
using System;
using UWPAdvance.Tools;
using UWPAdvance.HID;
using UWPAdvance.Mode;
using UWPAdvance.Triggers;
using UWPAdvance.Gamepad;
using UWPAdvance.Sticks;

namespace UWPAdvance.Advances
{
    public sealed class XboxWiredAdvance : BasicAdvance
    {
        public custom_XboxWiredAdvance record_xboxwired;
        public custom_XboxWiredAdvance record_xboxwired_Reset;

        private static XboxWiredAdvance instance = null;
        private XboxWiredAdvance() { }
        public static XboxWiredAdvance Instance
        {
            get
            {
                // The lock makes sure only one instance is created even when threads race on the
                // first read.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new XboxWiredAdvance();
                    }
                    return instance;
                }
            }
        }

        private static readonly object padlock = new object();

        public void readCustomConfig()
        {
            SHCustomChannel.read_XboxWiredCustomConfig();
        }

        public void writeCustomConfig()
        {
            SHCustomChannel.write_CustomConfig_XboxWired();
        }

        /// <summary>
        /// range is marshalled as four inline floats; UltimateWiredAdvance.initVibration fills all
        /// four with 5.
        /// </summary>
        public struct rumble_params_record_t_Xbox
        {
            public UInt32 flag;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
            public float[] range;
        }

        /// <summary>
        /// With the default sequential layout, field order is byte order when marshalled. reserve0
        /// fills the same two bytes that the Ultimate record splits into bFunctionEnable and
        /// reserve01.
        /// </summary>
        public struct custom_XboxWiredAdvance
        {
            public UInt32 flag;

            public UInt16 data_len;

            public UInt16 reserve0;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] file_name;

            public mode_map_key_record_t map_key;        /*!< map key bitmask */

            public rumble_params_record_t_Xbox rumble;  /*!< rumble params(host) */

            public joy_params_record_t joystick;            /*!< joystick params */

            public trigger_params_record_t trigger;     /*!< trigger params */

            public joy_trigger_special_feature_t special_feature;     /*!< special_feature params */

            //for  AudioAdvance
            public byte volL;
            public byte volR;
            public byte Game_Chat_Mix;
            public byte MicMute;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] reserve1;

            public byte sig0;
            public byte sig1;
        }
    }
}
