/*
 * Holds one process-wide copy of a wired controller's stored configuration: an adapter record with
 * a checksum field, a current-slot index and three user records. Static helpers read, set or reset
 * parts of the record picked by slot index 0, 1 or 2. They use the instance field directly, so
 * Instance must have been read once before any of them is called. Resetting a slot refills it from
 * the init helpers below and then asks the UI to refresh, while writing goes out through
 * SHCustomChannel.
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
    public sealed class UltimateWiredAdvance : BasicAdvance
    {
        /// <summary>
        /// Working copy of the full adapter image; every static getter and setter below reads and
        /// writes this field, never ultimatewired_record_reset.
        /// </summary>
        public ultimate_wired_adapter_info_record_t ultimatewired_record;
        public ultimate_wired_adapter_info_record_t ultimatewired_record_reset;

        public ultimate_wired_new_user_custom_info_record_t current_slot_ultimate;

        public bool isLoad_SLOT_1_Done_UltimateWired;
        public bool isLoad_SLOT_2_Done_UltimateWired;
        public bool isLoad_SLOT_3_Done_UltimateWired;

        private static UltimateWiredAdvance instance = null;
        private UltimateWiredAdvance() { }
        public static UltimateWiredAdvance Instance
        {
            get
            {
                // Creation happens under padlock, so two threads reading Instance at once still
                // get one object; padlock is a static field initializer, so it exists before
                // Instance can first run.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new UltimateWiredAdvance();
                    }
                    return instance;
                }
            }
        }

        private static readonly object padlock = new object();

        /// <summary>
        /// RECORD_0 to RECORD_2 match the indices 0 to 2 that the slot helpers accept, and
        /// RECORD_COUNT equals the three records held in the adapter image.
        /// </summary>
        public enum CONFIG_SLOT_STATE_SWIFT_UltimateWired : int
        {
            RECORD_DEFAULT = -1,
            RECORD_0 = 0,
            RECORD_1 = 1,
            RECORD_2 = 2,
            RECORD_COUNT = 3
        }

        /// <summary>
        /// A C# struct is laid out sequentially by default, so field order is the byte order when
        /// marshalled. The two single bytes after data_len take the same two bytes as the UInt16
        /// reserve0 in the Xbox record, so the two layouts line up field for field. ByValArray
        /// fields are marshalled as fixed inline blocks of SizeConst elements.
        /// </summary>
        public struct ultimate_wired_new_user_custom_info_record_t
        {
            public UInt32 flag;

            public UInt16 data_len;

            public byte bFunctionEnable;

            public byte reserve01;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] file_name;

            public mode_map_key_record_t map_key;        /*!< map key bitmask */

            public XboxWiredAdvance.rumble_params_record_t_Xbox rumble;  /*!< rumble params */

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


        /// <summary>
        /// Three user records sit inline after a header of crc, cur_index and one reserve byte;
        /// cur_index is a single byte, which is why setCurslot keeps only the low 8 bits.
        /// </summary>
        public struct ultimate_wired_adapter_info_record_t
        {
            public UInt16 crc;
            public byte cur_index;
            public byte reserve;

            public ultimate_wired_new_user_custom_info_record_t record1;
            public ultimate_wired_new_user_custom_info_record_t record2;
            public ultimate_wired_new_user_custom_info_record_t record3;
        }

        public void writeCustomConfig()
        {
            SHCustomChannel.write_CustomConfig_UltimateWired();
        }

        /// <summary>
        /// Returns the stored byte widened to int, so the result is always between 0 and 255.
        /// </summary>
        public static int getCurslot()
        {
            return instance.ultimatewired_record.cur_index;
        }

        /// <summary>
        /// The byte cast keeps the low 8 bits without a range check: setCurslot(258) stores 2 and
        /// setCurslot(-1) stores 255.
        /// </summary>
        public static void setCurslot(int i)
        {
            instance.ultimatewired_record.cur_index = (byte)i;
        }

        /// <summary>
        /// Index 0, 1 or 2 picks record1, record2 or record3, and any other index changes nothing.
        /// The cast keeps only the low 32 bits, so setFlag(1, 0x100000005) stores 5 in record2.
        /// </summary>
        public static void setFlag(int i, long flag_enable)
        {
            if (i == 0)
            {
                instance.ultimatewired_record.record1.flag = (UInt32)flag_enable;
            }
            if (i == 1)
            {
                instance.ultimatewired_record.record2.flag = (UInt32)flag_enable;
            }
            if (i == 2)
            {
                instance.ultimatewired_record.record3.flag = (UInt32)flag_enable;
            }
        }

        /// <summary>
        /// Starts at -1 and overwrites it only for index 0 to 2; a stored UInt32 widens to a
        /// non-negative long, so -1 can only mean the index matched no record.
        /// </summary>
        public static long getFlag(int i)
        {
            long temp = -1;
            if (i == 0)
            {
                temp = instance.ultimatewired_record.record1.flag;
            }
            if (i == 1)
            {
                temp = instance.ultimatewired_record.record2.flag;
            }
            if (i == 2)
            {
                temp = instance.ultimatewired_record.record3.flag;
            }

            return temp;
        }

        /// <summary>
        /// Returns the chosen record to defaults by clearing both flags and rebuilding the key
        /// mappings, stick, trigger, rumble and special-feature blocks from the init helpers.
        /// file_name, data_len, the audio bytes and the sig bytes keep their values. The UI refresh
        /// runs even when the index matches no record.
        /// </summary>
        public static void deleteCurslot(int i)
        {
            if (i == 0)
            {
                instance.ultimatewired_record.record1.flag = 0;
                instance.ultimatewired_record.record1.map_key.flag = 0;
                instance.ultimatewired_record.record1.map_key.mode.key = initMappings();

                instance.ultimatewired_record.record1.joystick = initSticks();

                instance.ultimatewired_record.record1.trigger = initTriggers();

                instance.ultimatewired_record.record1.rumble = initVibration();

                instance.ultimatewired_record.record1.special_feature = initSpecialFeature();
            }
            if (i == 1)
            {
                instance.ultimatewired_record.record2.flag = 0;
                instance.ultimatewired_record.record2.map_key.flag = 0;
                instance.ultimatewired_record.record2.map_key.mode.key = initMappings();

                instance.ultimatewired_record.record2.joystick = initSticks();

                instance.ultimatewired_record.record2.trigger = initTriggers();

                instance.ultimatewired_record.record2.rumble = initVibration();

                instance.ultimatewired_record.record2.special_feature = initSpecialFeature();
            }
            if (i == 2)
            {
                instance.ultimatewired_record.record3.flag = 0;
                instance.ultimatewired_record.record3.map_key.flag = 0;
                instance.ultimatewired_record.record3.map_key.mode.key = initMappings();

                instance.ultimatewired_record.record3.joystick = initSticks();

                instance.ultimatewired_record.record3.trigger = initTriggers();

                instance.ultimatewired_record.record3.rumble = initVibration();

                instance.ultimatewired_record.record3.special_feature = initSpecialFeature();
            }

            UltimateWiredAdvanceUI.Instance.PrepareRefreshUI();
        }

        /// <summary>
        /// Builds a special-feature block whose flag and feature mask are both zero.
        /// </summary>
        public static joy_trigger_special_feature_t initSpecialFeature()
        {
            var temp = SHBuffer.malloc<joy_trigger_special_feature_t>();
            temp.flag = 0;
            uint special = 0;
            special |= 0;
            special |= 0;
            special |= 0;
            special |= 0;
            special |= 0;
            special |= 0;
            special |= 0;
            temp.feature = special;

            return temp;
        }

        /// <summary>
        /// Sets the flag to 0 and all four rumble range entries to 5; the writes into range expect
        /// the struct from malloc to already carry a range array of at least four elements.
        /// </summary>
        public static XboxWiredAdvance.rumble_params_record_t_Xbox initVibration()
        {
            var temp = SHBuffer.malloc<XboxWiredAdvance.rumble_params_record_t_Xbox>();
            temp.flag = 0;
            temp.range[0] = 5;
            temp.range[1] = 5;
            temp.range[2] = 5;
            temp.range[3] = 5;
            return temp;
        }

        /// <summary>
        /// Both trigger ranges get start 0 and end 255, with the flag cleared; like initVibration,
        /// this relies on range already being allocated.
        /// </summary>
        public static trigger_params_record_t initTriggers()
        {
            //init triggers
            var temp = SHBuffer.malloc<trigger_params_record_t>();
            temp.flag = 0;
            temp.range[0].start_value = 0;
            temp.range[0].end_value = 255;

            temp.range[1].start_value = 0;
            temp.range[1].end_value = 255;
            return temp;
        }

        /// <summary>
        /// Both stick ranges get start 0 and end 128, a lower end value than the 255 used for
        /// triggers.
        /// </summary>
        public static joy_params_record_t initSticks()
        {
            var temp = SHBuffer.malloc<joy_params_record_t>();
            temp.flag = 0;
            temp.range[0].start_value = 0;
            temp.range[0].end_value = 128;
            temp.range[1].start_value = 0;
            temp.range[1].end_value = 128;
            return temp;
        }

        /// <summary>
        /// The array is sized by S_KeyMappings.KeyMappings.Count and indices 0 to 19 are written,
        /// so that count must be at least 20. Any entries past 19 stay 0, which equals KeyMap_N.
        /// The index order A, B, X, Y, L1 and so on fixes which position holds which default code.
        /// </summary>
        public static uint[] initMappings()
        {
            uint[] mappings = new uint[S_KeyMappings.KeyMappings.Count];
            mappings[0] = (uint)KeyMap.KeyMap_A;
            mappings[1] = (uint)KeyMap.KeyMap_B;
            mappings[2] = (uint)KeyMap.KeyMap_X;
            mappings[3] = (uint)KeyMap.KeyMap_Y;
            mappings[4] = (uint)KeyMap.KeyMap_L1;
            mappings[5] = (uint)KeyMap.KeyMap_R1;
            mappings[6] = (uint)KeyMap.KeyMap_L2;
            mappings[7] = (uint)KeyMap.KeyMap_R2;
            mappings[8] = (uint)KeyMap.KeyMap_L3;
            mappings[9] = (uint)KeyMap.KeyMap_R3;
            mappings[10] = (uint)KeyMap.KeyMap_Select;
            mappings[11] = (uint)KeyMap.KeyMap_Start;
            mappings[12] = (uint)KeyMap.KeyMap_Swap;
            // Logo stores 124, a plain code rather than a single bit like most of the others.
            mappings[13] = (uint)KeyMap.KeyMap_Logo;
            mappings[14] = (uint)KeyMap.KeyMap_Up;
            mappings[15] = (uint)KeyMap.KeyMap_Down;
            mappings[16] = (uint)KeyMap.KeyMap_Left;
            mappings[17] = (uint)KeyMap.KeyMap_Right;
            mappings[18] = (uint)KeyMap.KeyMap_P1;
            mappings[19] = (uint)KeyMap.KeyMap_P2;

            return mappings;
        }
    }
}
