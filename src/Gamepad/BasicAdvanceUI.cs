/*
 * Converts between the controller's stored advance records and the static settings classes used by
 * the UI, in both directions. The getS_ methods decode a record into UI values (key mapping list,
 * stick and trigger ranges, vibration level, feature flags) and return fixed defaults whenever the
 * record's flag differs from flag_enable. The get methods read the static S_KeyMappings, S_Sticks
 * and S_Triggers state and build records stamped with flag_enable for writing back. Key mappings
 * use one slot order on both sides: A, B, X, Y, L1, R1, L2, R2, L3, R3, Select, Start, Share,
 * Logo, Up, Down, Left, Right, P1, P2. RefreshGamepadVersion fills version and beta from the
 * firmware version bytes.
 */
using System.Collections.Generic;
using UWPAdvance.Mode;
using UWPAdvance.Advances;
using UWPAdvance.Sticks;
using UWPAdvance.Triggers;
using UWPAdvance.Tools;
using System.Diagnostics;

namespace UWPAdvance.Gamepad
{
    public class BasicAdvanceUI
    {
        /// <summary>
        /// Marks a stored record as holding real data. It is copied from JiejiAdvanceUI.flag_enable
        /// when this type initialises. Decoders treat any other flag value as an unset record, and
        /// encoders write it cast to uint.
        /// </summary>
        public static long flag_enable = JiejiAdvanceUI.flag_enable;
        /// <summary>
        /// Firmware version as a decimal number; it is 0 until RefreshGamepadVersion runs.
        /// </summary>
        public static float version = 0.0f;
        /// <summary>
        /// Beta number taken from the firmware version bytes, set by RefreshGamepadVersion.
        /// </summary>
        public static float beta = 0.0f;
        public static bool isReadDone = false;
        /// <summary>
        /// Pairs a physical button (type) with the key it is mapped to (mapping).
        /// </summary>
        static S_Mappings getS_Mappings(KeyMap type, KeyMap mapKey)
        {
            S_Mappings data = new S_Mappings();
            data.type = type;
            data.mapping = mapKey;
            return data;
        }
        /// <summary>
        /// 获取 按键映射 数据
        /// </summary>
        /// <params name="mapKeyRecord"> 按键映射数据 </params>
        /// <returns></returns>
        public static List<S_Mappings> getS_Mappings(BasicAdvance.mode_map_key_record_t mapKeyRecord)
        {
            // Both branches add exactly 20 entries, one per button, in the fixed slot order.
            List<S_Mappings> s_Mappings = new List<S_Mappings>();
          
            // An unset record yields the default layout: each button maps to itself, except Share
            // to Swap, Logo to Home, and both P1 and P2 to KeyMap_N.
            if (mapKeyRecord.flag != flag_enable)
            {
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_A, KeyMap.KeyMap_A));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_B, KeyMap.KeyMap_B));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_X, KeyMap.KeyMap_X));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Y, KeyMap.KeyMap_Y));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_L1, KeyMap.KeyMap_L1));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_R1, KeyMap.KeyMap_R1));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_L2, KeyMap.KeyMap_L2));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_R2, KeyMap.KeyMap_R2));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_L3, KeyMap.KeyMap_L3));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_R3, KeyMap.KeyMap_R3));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Select, KeyMap.KeyMap_Select));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Start, KeyMap.KeyMap_Start));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Share, KeyMap.KeyMap_Swap));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Logo, KeyMap.KeyMap_Home));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Up, KeyMap.KeyMap_Up));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Down, KeyMap.KeyMap_Down));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Left, KeyMap.KeyMap_Left));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Right, KeyMap.KeyMap_Right));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_P1, KeyMap.KeyMap_N));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_P2, KeyMap.KeyMap_N));
            }
            else
            {
                // Logs the raw Share slot (index 12) to the debug output before decoding.
                Debug.WriteLine("Share映射的值:" + mapKeyRecord.mode.key[12].ToString());
                // mode.key is read by slot index 0 to 19, and each raw value is cast straight to
                // KeyMap; a number with no named member is kept as that number.
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_A, (KeyMap)mapKeyRecord.mode.key[0]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_B, (KeyMap)mapKeyRecord.mode.key[1]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_X, (KeyMap)mapKeyRecord.mode.key[2]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Y, (KeyMap)mapKeyRecord.mode.key[3]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_L1, (KeyMap)mapKeyRecord.mode.key[4]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_R1, (KeyMap)mapKeyRecord.mode.key[5]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_L2, (KeyMap)mapKeyRecord.mode.key[6]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_R2, (KeyMap)mapKeyRecord.mode.key[7]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_L3, (KeyMap)mapKeyRecord.mode.key[8]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_R3, (KeyMap)mapKeyRecord.mode.key[9]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Select, (KeyMap)mapKeyRecord.mode.key[10]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Start, (KeyMap)mapKeyRecord.mode.key[11]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Share, (KeyMap)mapKeyRecord.mode.key[12]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Logo, (KeyMap)mapKeyRecord.mode.key[13]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Up, (KeyMap)mapKeyRecord.mode.key[14]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Down, (KeyMap)mapKeyRecord.mode.key[15]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Left, (KeyMap)mapKeyRecord.mode.key[16]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_Right, (KeyMap)mapKeyRecord.mode.key[17]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_P1, (KeyMap)mapKeyRecord.mode.key[18]));
                s_Mappings.Add(getS_Mappings(KeyMap.KeyMap_P2, (KeyMap)mapKeyRecord.mode.key[19]));
            }

            return s_Mappings;
        }
        /// <summary>
        /// 获取 灵敏度 数据
        /// </summary>
        /// <params name="joyRecord"> 灵敏度 数据 </params>
        /// <returns></returns>
        public static int[] getS_Sticks(BasicAdvance.joy_params_record_t joyRecord)
        {
            // Result layout is [left start, left end, right start, right end], with range[0] taken
            // as left and range[1] as right, matching how getSticks writes them.
            int[] data = new int[4];
            if (joyRecord.flag != flag_enable)
            {
                // Unset record: both sticks default to the range 0 to 128.
                data[0] = 0;
                data[1] = 128;
                data[2] = 0;
                data[3] = 128;
            }
            else
            {
                data[0] = joyRecord.range[0].start_value;
                data[1] = joyRecord.range[0].end_value;
                data[2] = joyRecord.range[1].start_value;
                data[3] = joyRecord.range[1].end_value;
            }
            return data;
        }
        /// <summary>
        /// 获取 扳机灵敏度 数据
        /// </summary>
        /// <params name="triggerRecord"> 扳机灵敏度 数据 </params>
        /// <returns></returns>
        public static int[] getS_Triggers(BasicAdvance.trigger_params_record_t triggerRecord)
        {
            // Uses the same layout and flag check as getS_Sticks, with range[0] as left and
            // range[1] as right, as written by getTriggers.
            int[] data = new int[4];
            if (triggerRecord.flag != flag_enable)
            {
                // Unset record: both triggers default to the full range 0 to 255.
                data[0] = 0;
                data[1] = 255;
                data[2] = 0;
                data[3] = 255;
            }
            else
            {
                data[0] = triggerRecord.range[0].start_value;
                data[1] = triggerRecord.range[0].end_value;
                data[2] = triggerRecord.range[1].start_value;
                data[3] = triggerRecord.range[1].end_value;
            }
            return data;
        }
        /// <summary>
        /// 获取 震动强度 数据
        /// </summary>
        /// <params name="value"> 震动强度(百分比) 数据 </params>
        /// <returns></returns>
        public static float getS_VibrationValue(float value)
        {
            // Maps the fractions 1.0, 0.8, 0.6, 0.4 and 0.2 to levels 5 down to 1. The match is
            // exact float equality, so 0.7f, or any value off from 0.8f by rounding, falls to the
            // default 0. getVibrationValue is the inverse.
            switch (value)
            {
                case 1.0f:
                    return 5.0f;
                case 0.8f:
                    return 4.0f;
                case 0.6f:
                    return 3.0f;
                case 0.4f:
                    return 2.0f;
                case 0.2f:
                    return 1.0f;
                default:
                    return 0.0f;
            }
        }
        public static bool[] getS_SpecialFeature(BasicAdvance.joy_trigger_special_feature_t joyTriggerSpecialRecord)
        {
            // Each of the 11 entries reflects one bit of feature: bits 1, 2, 4, 8, 16, 128, 256,
            // 1024, 2048, 4096 and 8192 map to indexes 0 to 10 in that order. Bits 32, 64 and 512
            // are not read.
            bool[] data = new bool[11];

            long feature = 0;
            // An unset record decodes as feature 0, so all 11 entries stay false. Example: feature
            // 4355 (1 + 2 + 256 + 4096) gives true at indexes 0, 1, 6 and 9.
            if (joyTriggerSpecialRecord.flag != flag_enable)
            {
                feature = 0;
            }
            else
            {
                feature = joyTriggerSpecialRecord.feature;
            }

            if ((feature & 1L) > 0)
            {
                data[0] = true;
            }

            if ((feature & 2L) > 0)
            {
                data[1] = true;
            }

            if ((feature & 4L) > 0)
            {
                data[2] = true;
            }

            if ((feature & 8L) > 0)
            {
                data[3] = true;
            }

            if ((feature & 16L) > 0)
            {
                data[4] = true;
            }

            if ((feature & 128L) > 0)
            {
                data[5] = true;
            }

            if ((feature & 256L) > 0)
            {
                data[6] = true;
            }

            if ((feature & 1024L) > 0)
            {
                data[7] = true;
            }
            if ((feature & 2048L) > 0)
            {
                data[8] = true;
            }
            if ((feature & 4096L) > 0)
            {
                data[9] = true;
            }
            if ((feature & 8192L) > 0)
            {
                data[10] = true;
            }

            return data;
        }
        /// <summary>
        /// Searches the list in order for the first entry whose button equals type. Returns that
        /// entry's mapped key as uint, or 0 if no entry matches.
        /// </summary>
        private static uint getMappings(int type, List<S_Mappings> keyMappings)
        {
            uint mapKey = 0;
            for (int i = 0; i < keyMappings.Count; i++)
            {
                S_Mappings s_Mappings = keyMappings[i];
                if ((int)s_Mappings.type == type)
                {
                    mapKey = (uint)s_Mappings.mapping;
                    break;
                }
            }
            return mapKey;
        }
        /// <summary>
        /// Encodes S_KeyMappings.KeyMappings into the per-slot array written back to the record, in
        /// the same slot order that getS_Mappings reads.
        /// </summary>
        public static uint[] getMappings()
        {
            // The array is sized by the list count, not by the 20 slots. An empty list returns an
            // empty array at once, and with more than 20 entries the slots past index 19 stay 0.
            int length = S_KeyMappings.KeyMappings.Count;
            uint[] mappings = new uint[length];
            if (length == 0)
            {
                return mappings;
            }

            mappings[0] = getMappings((int)KeyMap.KeyMap_A, S_KeyMappings.KeyMappings);
            mappings[1] = getMappings((int)KeyMap.KeyMap_B, S_KeyMappings.KeyMappings);
            mappings[2] = getMappings((int)KeyMap.KeyMap_X, S_KeyMappings.KeyMappings);
            mappings[3] = getMappings((int)KeyMap.KeyMap_Y, S_KeyMappings.KeyMappings);
            mappings[4] = getMappings((int)KeyMap.KeyMap_L1, S_KeyMappings.KeyMappings);
            mappings[5] = getMappings((int)KeyMap.KeyMap_R1, S_KeyMappings.KeyMappings);
            mappings[6] = getMappings((int)KeyMap.KeyMap_L2, S_KeyMappings.KeyMappings);
            mappings[7] = getMappings((int)KeyMap.KeyMap_R2, S_KeyMappings.KeyMappings);
            mappings[8] = getMappings((int)KeyMap.KeyMap_L3, S_KeyMappings.KeyMappings);
            mappings[9] = getMappings((int)KeyMap.KeyMap_R3, S_KeyMappings.KeyMappings);
            mappings[10] = getMappings((int)KeyMap.KeyMap_Select, S_KeyMappings.KeyMappings);
            mappings[11] = getMappings((int)KeyMap.KeyMap_Start, S_KeyMappings.KeyMappings);
            mappings[12] = getMappings((int)KeyMap.KeyMap_Share, S_KeyMappings.KeyMappings);
            mappings[13] = getMappings((int)KeyMap.KeyMap_Logo, S_KeyMappings.KeyMappings);
            mappings[14] = getMappings((int)KeyMap.KeyMap_Up, S_KeyMappings.KeyMappings);
            mappings[15] = getMappings((int)KeyMap.KeyMap_Down, S_KeyMappings.KeyMappings);
            mappings[16] = getMappings((int)KeyMap.KeyMap_Left, S_KeyMappings.KeyMappings);
            mappings[17] = getMappings((int)KeyMap.KeyMap_Right, S_KeyMappings.KeyMappings);
            mappings[18] = getMappings((int)KeyMap.KeyMap_P1, S_KeyMappings.KeyMappings);
            mappings[19] = getMappings((int)KeyMap.KeyMap_P2, S_KeyMappings.KeyMappings);

            return mappings;
        }
        public static BasicAdvance.joy_params_record_t getSticks()
        {
            // Builds the stick record from the static S_Sticks values. Each value is cast to byte,
            // so only its low 8 bits are stored; for example, 300 becomes 44.
            BasicAdvance.joy_params_record_t joyRecord = SHBuffer.malloc<BasicAdvance.joy_params_record_t>();
            // Stamping flag_enable is what makes getS_Sticks later accept this record instead of
            // returning the defaults.
            joyRecord.flag = (uint)flag_enable;
            joyRecord.range[0].start_value = (byte)S_Sticks.leftStart_value;
            joyRecord.range[0].end_value = (byte)S_Sticks.leftEnd_value;
            joyRecord.range[1].start_value = (byte)S_Sticks.rightStart_value;
            joyRecord.range[1].end_value = (byte)S_Sticks.rightEnd_value;
            return joyRecord;
        }
        public static BasicAdvance.trigger_params_record_t getTriggers()
        {
            // Trigger counterpart of getSticks, with the same flag stamp and the same byte casts
            // on S_Triggers values.
            BasicAdvance.trigger_params_record_t triggerRecord = SHBuffer.malloc<BasicAdvance.trigger_params_record_t>();
            triggerRecord.flag = (uint)flag_enable;
            triggerRecord.range[0].start_value = (byte)S_Triggers.leftStart_value;
            triggerRecord.range[0].end_value = (byte)S_Triggers.leftEnd_value;
            triggerRecord.range[1].start_value = (byte)S_Triggers.rightStart_value;
            triggerRecord.range[1].end_value = (byte)S_Triggers.rightEnd_value;
            return triggerRecord;
        }
        public static float getVibrationValue(float value)
        {
            // Inverse of getS_VibrationValue: levels 5 to 1 become 1.0 to 0.2, and any other
            // value, including 0, gives 0.
            switch (value)
            {
                case 5.0f:
                    return 1.0f;
                case 4.0f:
                    return 0.8f;
                case 3.0f:
                    return 0.6f;
                case 2.0f:
                    return 0.4f;
                case 1.0f:
                    return 0.2f;
                default:
                    return 0.0f;
            }
        }
        public static BasicAdvance.joy_trigger_special_feature_t getSpecialFeature()
        {
            // Packs the stick and trigger switches into one bitmask, using the bit positions that
            // getS_SpecialFeature decodes.
            BasicAdvance.joy_trigger_special_feature_t joyTriggerSpecialRecord = SHBuffer.malloc<BasicAdvance.joy_trigger_special_feature_t>();
            joyTriggerSpecialRecord.flag = (uint)flag_enable;
            // Only nine switches are packed here; bits 1024 and 2048 stay clear.
            uint feature = 0;

            if (S_Sticks.isLeftX_Flip)
            {
                feature |= 1u;
            }

            if (S_Sticks.isLeftY_Flip)
            {
                feature |= 2u;
            }

            if (S_Sticks.isRightX_Flip)
            {
                feature |= 4u;
            }

            if (S_Sticks.isRightY_Flip)
            {
                feature |= 8u;
            }

            if (S_Sticks.isLR_Flip)
            {
                feature |= 16u;
            }

            // The trigger left/right swap uses bit 128, passing over 32 and 64.
            if (S_Triggers.isLR_Flip)
            {
                feature |= 128u;
            }

            if (S_Sticks.isDpad)
            {
                feature |= 256u;
            }
            if (S_Sticks.DeadZone)
            {
                feature |= 4096u;
            }
            if (S_Sticks.fourdire)
            {
                feature |= 8192u;
            }
            joyTriggerSpecialRecord.feature = feature;
            return joyTriggerSpecialRecord;
        }
        public static void RefreshGamepadVersion()
        {
            // Bytes 0 and 1 form a little-endian number that is divided by 100. Shift binds
            // tighter than |, so byte 1 is shifted before the OR. Example: bytes 0x2D, 0x01 give
            // 301, so version is 3.01.
            version = (float)(HID.SHChannelEngineer.firmwareFile_Version[0] | HID.SHChannelEngineer.firmwareFile_Version[1] << 8) / 100;
            // Bytes 2 and 3 form the beta number as a whole value, with no scaling.
            beta = (float)(HID.SHChannelEngineer.firmwareFile_Version[2] | HID.SHChannelEngineer.firmwareFile_Version[3] << 8);
        }
    }
}
