/*
 * Holds one controller model's configuration state as a process-wide singleton: a working record,
 * a second record of the same type, and USB in/out packet buffers. Its key map uses the 32-slot
 * MAP_KEY layout rather than the 20-slot base layout. Saving is handed to SHCustomChannel through
 * writeCustomConfig.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UWPAdvance.HID;

namespace UWPAdvance.Advances
{
    

    public sealed class  JiejiAdvance:BasicAdvance
    {

        /// <summary>
        /// Slots 0–19 sit at the same positions as the base MAP_KEY_E entries. The diagonal D-pad
        /// and left-stick entries add twelve more, giving MAP_MAX = 32.
        /// </summary>
        public enum MAP_KEY
        {
            MAP_A,
            MAP_B,
            MAP_X,
            MAP_Y,
            MAP_LB,
            MAP_RB,
            MAP_LT,
            MAP_RT,
            MAP_LSB,
            MAP_RSB,
            MAP_VIEW,
            MAP_MENU,
            MAP_STAR,
            MAP_HOME,
            MAP_DPAD_UP,
            MAP_DPAD_DN,
            MAP_DPAD_LF,
            MAP_DPAD_RT,
            MAP_SHARE,
            MAP_PROFILE,
            MAP_DPAD_LF_UP,
            MAP_DPAD_LF_DN,
            MAP_DPAD_RT_UP,
            MAP_DPAD_RT_DN,
            MAP_JSL_UP,
            MAP_JSL_DN,
            MAP_JSL_LF,
            MAP_JSL_RT,
            MAP_JSL_LF_UP,
            MAP_JSL_LF_DN,
            MAP_JSL_RT_UP,
            MAP_JSL_RT_DN,
            MAP_MAX
        };


        /// <summary>
        /// Marshals 32 uints, one per MAP_KEY slot, so it is not interchangeable with the 20-slot
        /// map_key_t.
        /// </summary>
        public struct map_key_record_t {
	       [MarshalAs(UnmanagedType.ByValArray,SizeConst = (int)MAP_KEY.MAP_MAX)]
           public uint[] key;
        };
        public struct joy_feature_t {
            public uint feature;
        };
        /// <summary>
        /// Field order defines the marshalled byte layout: flag, enable word, the 32-key map,
        /// feature word, then crc.
        /// </summary>
        public struct user_custom_info_record_t{            
            public uint flag;
            public uint bFunctionEnable;

            public map_key_record_t map_key;
	        public joy_feature_t joy_feature;	      
            public uint crc;
        };
        private static JiejiAdvance instance = null;
        private static readonly object padlock = new object();
        private JiejiAdvance()
        {
            
        }
        public user_custom_info_record_t record_Jieji;
        public user_custom_info_record_t record_Jieji_Reset;
        public JiejiAdvance.ULTIMATE_USB_IN_PACKET_T jieji_usb_in;
        public JiejiAdvance.ULTIMATE_USB_OUT_PACKET_T jieji_usb_out;
        public static JiejiAdvance Instance
        {
            get
            {
                // The lock ensures that concurrent first reads create only one instance; every
                // later read still takes the lock.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new JiejiAdvance();
                    }
                    return instance;
                }
            }
        }
        public void readCustomConfig()
        {

        }
        public void writeCustomConfig()
        {
            SHCustomChannel.write_CustomConfig_Jieji();
        }
        public enum PACKET_TYPE
        {
            USER_CMD_PACKET,
            USER_DATA_PACKET,
            MID_CMD_PACKET,
            WRITE_SIX_AXIS_CMD_PACKET,
            CUSTOM_CMD_PACKET,
            BOOT_CMD_PACKET
        };
    
        /// <summary>
        /// Five fields totalling 16 bytes with no padding under sequential layout.
        /// </summary>
        public struct custom_header_t
        {
            public ushort cmd;
            public ushort cmd_params;
            public uint len;
            public uint total_len;
            public uint offset;
        };

        /// <summary>
        /// Marshals to 4 + 16 + 44 = 64 bytes under the default sequential layout.
        /// </summary>
        public  struct ULTIMATE_USB_IN_PACKET_T
        {
            public byte Type;
            public byte Flags;
            public byte Sequence;
            public byte Length;

                private custom_header_t Header;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 44)]
            public byte[] Payload;
        }
        public struct ULTIMATE_USB_OUT_PACKET_T
        {
            public byte Type;
            public byte Flags;
            public byte Sequence;
            public byte Length;

                /// <summary>
                /// An enum field, marshalled as a 4-byte int, sits between the four leading bytes
                /// and the header.
                /// </summary>
                private PACKET_TYPE PacketType;
                
                private custom_header_t Header;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 43)]
            public byte[] Payload;
        };



    }
}
