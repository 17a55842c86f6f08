/*
 * Moves wired Xbox controller settings between the shared UI holders (S_KeyMappings, S_Sticks,
 * S_Triggers, S_Vibration) and the XboxWiredAdvance singleton's record_xboxwired. PrepareRefreshUI
 * copies record sections into the UI holders. PrepareWrite does the reverse, then sets the
 * top-level flag from whether any setting differs from built-in defaults. record_xboxwired_Reset
 * is the baseline: isSync and isReset compare serialized bytes against it, and reset copies
 * sections back from it. Bit 7 of special_feature.feature belongs to the trigger page and all
 * other bits to the sticks page; the compare and reset code keeps that split.
 */
using UWPAdvance.Tools;
using UWPAdvance.Mode;
using UWPAdvance.HID;
using UWPAdvance.Triggers;
using UWPAdvance.Sticks;
using UWPAdvance.Vibration;
using System.Runtime.CompilerServices;
using System.Linq;
using UWPAdvance.Advances;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Media;

namespace UWPAdvance.Gamepad
{
    public sealed class XboxWiredAdvanceUI : BasicAdvanceUI
    {
        private XboxWiredAdvanceUI()
        {

        }
        static XboxWiredAdvanceUI instance = null;
        static readonly object padlock = new object();
        /// <summary>
        /// Lazy, locked singleton: the private constructor leaves Instance as the only way to
        /// obtain the object.
        /// </summary>
        public static XboxWiredAdvanceUI  Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new XboxWiredAdvanceUI();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Default key map used by isnotEmptyConfig. The first 18 slots hold KeyMap values and the
        /// last two are 0. A record key array of any other length counts as non-default.
        /// </summary>
        private uint[] emptyKeys = {
            (uint)KeyMap.KeyMap_A,
            (uint)KeyMap.KeyMap_B,
            (uint)KeyMap.KeyMap_X,
            (uint)KeyMap.KeyMap_Y,
            (uint)KeyMap.KeyMap_L1,
            (uint)KeyMap.KeyMap_R1,
            (uint)KeyMap.KeyMap_L2,
            (uint)KeyMap.KeyMap_R2,
            (uint)KeyMap.KeyMap_L3,
            (uint)KeyMap.KeyMap_R3,
            (uint)KeyMap.KeyMap_Select,
            (uint)KeyMap.KeyMap_Start,
            (uint)KeyMap.KeyMap_Swap,
            (uint)KeyMap.KeyMap_Home,
            (uint)KeyMap.KeyMap_Up,
            (uint)KeyMap.KeyMap_Down,
            (uint)KeyMap.KeyMap_Left,
            (uint)KeyMap.KeyMap_Right,
            0,
            0,
            };


        /// <summary>
        /// Each read pulls a separate section of record_xboxwired into its own UI holder. Call this
        /// after record_xboxwired holds the values to display.
        /// </summary>
        public void PrepareRefreshUI()
        {
            readMappings();
            readSticks();
            readTriggers();
            readVibration();
            readSpecialFeature();
        }
        private void readMappings()
        {     
            S_KeyMappings.KeyMappings = getS_Mappings(XboxWiredAdvance.Instance.record_xboxwired.map_key);
        }
        private void readSticks()
        {    
            // getS_Sticks returns four values in the order left start, left end, right start,
            // right end.
            int[] sticks = getS_Sticks(XboxWiredAdvance.Instance.record_xboxwired.joystick);
            S_Sticks.leftStart_value = sticks[0];
            S_Sticks.leftEnd_value = sticks[1];
            S_Sticks.rightStart_value = sticks[2];
            S_Sticks.rightEnd_value = sticks[3];

        }
        private void readTriggers()
        {
            int[] triggers = getS_Triggers(XboxWiredAdvance.Instance.record_xboxwired.trigger);
            S_Triggers.leftStart_value = triggers[0];
            S_Triggers.leftEnd_value = triggers[1];
            S_Triggers.rightStart_value = triggers[2];
            S_Triggers.rightEnd_value = triggers[3];
        }
        /// <summary>
        /// Converts the four rumble ranges to UI slider values. When the section flag is not
        /// flag_enable, all four sliders default to 5 and range is not read.
        /// </summary>
        public static float[] getS_Vibration(XboxWiredAdvance.rumble_params_record_t_Xbox rumbleRecord)
        {
            float[] list = new float[4];
            if (rumbleRecord.flag != flag_enable)
            {               
                list[0] = 5;
                list[1] = 5;
                list[2] = 5;
                list[3] = 5;
            }
            else
            {
                list[0] = getS_VibrationValue(rumbleRecord.range[0]);
                list[1] = getS_VibrationValue(rumbleRecord.range[1]);
                list[2] = getS_VibrationValue(rumbleRecord.range[2]);
                list[3] = getS_VibrationValue(rumbleRecord.range[3]);               
            }
            return list;          
        }
        private static void readVibration()
        {
            float[] value = getS_Vibration(XboxWiredAdvance.Instance.record_xboxwired.rumble);


            // The int cast truncates fractional slider values toward zero; for example, 4.7
            // becomes 4.
            S_Vibration.l_value = (int)value[0];
            S_Vibration.r_value = (int)value[1];
            S_Vibration.l2_value = (int)value[2];
            S_Vibration.r2_value = (int)value[3];
        }
        private static void readSpecialFeature()
        {
            // Only indices 0–6, 9 and 10 of the returned array are applied.
            bool[] list = getS_SpecialFeature(XboxWiredAdvance.Instance.record_xboxwired.special_feature);
            S_Sticks.isLeftX_Flip = list[0];
            S_Sticks.isLeftY_Flip = list[1];
            S_Sticks.isRightX_Flip = list[2];
            S_Sticks.isRightY_Flip = list[3];
            S_Sticks.isLR_Flip = list[4];  
            S_Triggers.isLR_Flip = list[5];
            S_Sticks.isDpad = list[6];
            S_Sticks.DeadZone = list[9];
            S_Sticks.fourdire = list[10];


        }
        /// <summary>
        /// writeFlag runs last because isnotEmptyConfig inspects the map, stick, trigger, rumble
        /// and feature sections written just before it.
        /// </summary>
        public void PrepareWrite()
        {
           
            writeMappings();
            writeSticks();
            writeTriggers();
            writeVibration();
            writeSpecialFeature();
            writeFlag();
        }
        private void writeMappings()
        {
            BasicAdvance.mode_map_key_record_t record = SHBuffer.malloc<BasicAdvance.mode_map_key_record_t>();
            // The mapping section flag is set to flag_enable on every write, even when the keys
            // equal the defaults. Only the top-level flag set in writeFlag reflects the defaults.
            record.flag = (uint)flag_enable;

            record.mode.key = getMappings();

            XboxWiredAdvance.Instance.record_xboxwired.map_key = record;

        }
        private void writeSticks()
        {
            XboxWiredAdvance.Instance.record_xboxwired.joystick = getSticks();
        }
        private void writeTriggers()
        {
            XboxWiredAdvance.Instance.record_xboxwired.trigger = getTriggers();
        }
        public XboxWiredAdvance.rumble_params_record_t_Xbox getVibration()
        {
            XboxWiredAdvance.rumble_params_record_t_Xbox record = SHBuffer.malloc<XboxWiredAdvance.rumble_params_record_t_Xbox>();
            record.flag = (uint)flag_enable;
            // range[0..3] correspond to the l, r, l2 and r2 slider values, the same order
            // getS_Vibration reads back.
            record.range[0] = getVibrationValue(S_Vibration.l_value);
            record.range[1] = getVibrationValue(S_Vibration.r_value);
            record.range[2] = getVibrationValue(S_Vibration.l2_value);
            record.range[3] = getVibrationValue(S_Vibration.r2_value);
            return record;
        }
        public void writeVibration()
        {
            XboxWiredAdvance.Instance.record_xboxwired.rumble = getVibration();

        }
        public void writeSpecialFeature()
        {
            XboxWiredAdvance.Instance.record_xboxwired.special_feature = getSpecialFeature();

        }
        /// <summary>
        /// The top-level flag is flag_enable only when some section differs from the defaults
        /// checked by isnotEmptyConfig; otherwise it is 0.
        /// </summary>
        public void writeFlag()
        {
            if (isnotEmptyConfig()) {
                XboxWiredAdvance.Instance.record_xboxwired.flag = (uint)flag_enable;
            }
            else
            {
                XboxWiredAdvance.Instance.record_xboxwired.flag = 0;       
            }    

        }

        /// <summary>
        /// Compares the whole serialized working record against the reset baseline and returns true
        /// when they differ, including when their lengths differ. False means the two match outside
        /// the skipped leading bytes.
        /// </summary>
        public bool isSync()
        {
            byte[] src = SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired);
            byte[] dst = SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired_Reset);
            if (src.Length != dst.Length)
            {
                return true;
            }    
            for (int i = 0; i < src.Length; ++i)
            {
                // Bytes at offsets 0 through 8 never count as a difference.
                if (i <= 8)
                {
                    continue;
                }
                if (src[i] != dst[i])
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns true when the given menu's section differs from the baseline, meaning a reset
        /// would change something. Each menu type checks only its own fields, and any other menu
        /// type returns false.
        /// </summary>
        public bool isReset(MenuType menuType)
        {
            if(menuType == MenuType.MenuType_Mapping)
            {
                byte[] src = SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired.map_key);
                byte[] dst = SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired_Reset.map_key);
                if (src.Length != dst.Length)
                {
                    return true;
                }
                for (int i = 0; i < src.Length; ++i)
                {
                    if (src[i] != dst[i])
                    {
                        return true;
                    }
                }
            }
            if (menuType == MenuType.MenuType_Sticks)
            {
                byte[] src = SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired.joystick);
                byte[] dst = SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired_Reset.joystick);
                if (src.Length != dst.Length)
                {
                    return true;
                }
                for (int i = 0; i < src.Length; ++i)
                {
                    if (src[i] != dst[i])
                    {
                        return true;
                    }
                }
                // Bit 7 is masked out because it belongs to the trigger page. ~(1ul << 7) widens
                // the uint to ulong before the cast back. For example, current 0x85 and baseline
                // 0x05 compare equal here.
                uint src_specialfeature = (uint)((XboxWiredAdvance.Instance.record_xboxwired.special_feature.feature & (~(1ul << 7))));
                uint  dst_specialfeature = (uint)((XboxWiredAdvance.Instance.record_xboxwired_Reset.special_feature.feature & (~(1ul << 7))));
                if (src_specialfeature != dst_specialfeature)
                {
                    return true;
                }
            }
            if (menuType == MenuType.MenuType_Trigger)
            {
                // The trigger page differs if the trigger bytes differ or if bit 7 alone differs;
                // for example, 0x85 against 0x05 returns true here.
                if (!SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired.trigger).SequenceEqual(SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired_Reset.trigger))
                    || (XboxWiredAdvance.Instance.record_xboxwired.special_feature.feature & (1ul << 7)) != (XboxWiredAdvance.Instance.record_xboxwired_Reset.special_feature.feature & (1ul << 7)))
                {
                    return true;
                }
            }
            if (menuType == MenuType.MenuType_Vibration)
            {
                if (!SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired.rumble).SequenceEqual(SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired_Reset.rumble)))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Restores one menu's section from the baseline with SHBuffer.DeepCopyByXml rather than
        /// plain assignment, since struct assignment would leave the array fields shared with
        /// record_xboxwired_Reset.
        /// </summary>
        public void reset(MenuType menuType)
        {
            if (menuType == MenuType.MenuType_Mapping)
            {
                XboxWiredAdvance.Instance.record_xboxwired.map_key = SHBuffer.DeepCopyByXml(XboxWiredAdvance.Instance.record_xboxwired_Reset.map_key);
            }
            if (menuType == MenuType.MenuType_Sticks)
            {
                XboxWiredAdvance.Instance.record_xboxwired.joystick = SHBuffer.DeepCopyByXml(XboxWiredAdvance.Instance.record_xboxwired_Reset.joystick);
                // Takes all non-trigger bits from the baseline and keeps the current bit 7:
                // baseline 0x05 and current 0x84 give 0x05 | 0x80 = 0x85.
                uint g_special = (uint)(((XboxWiredAdvance.Instance.record_xboxwired_Reset.special_feature.feature & (~(1ul << 7))) | (XboxWiredAdvance.Instance.record_xboxwired.special_feature.feature & (1ul << 7))));
                XboxWiredAdvance.Instance.record_xboxwired.special_feature.feature = g_special;
            }
            if (menuType == MenuType.MenuType_Trigger)
            {

                XboxWiredAdvance.Instance.record_xboxwired.trigger = SHBuffer.DeepCopyByXml(XboxWiredAdvance.Instance.record_xboxwired_Reset.trigger);
                // Mirrors the sticks case, taking baseline bit 7 plus the current other bits:
                // baseline 0x05 and current 0x84 give 0x00 | 0x04 = 0x04.
                uint g_special = (uint)(((XboxWiredAdvance.Instance.record_xboxwired_Reset.special_feature.feature & ((1ul << 7))) | (XboxWiredAdvance.Instance.record_xboxwired.special_feature.feature & (~(1ul << 7)))));
                XboxWiredAdvance.Instance.record_xboxwired.special_feature.feature = g_special;
            }
            if (menuType == MenuType.MenuType_Vibration)
            {
                XboxWiredAdvance.Instance.record_xboxwired.rumble = SHBuffer.DeepCopyByXml(XboxWiredAdvance.Instance.record_xboxwired_Reset.rumble);
            }
        }
        /// <summary>
        /// Clears only the enable flags of the record and of each section; key, range and feature
        /// values stay in place.
        /// </summary>
        public void clearALL()
        {
            XboxWiredAdvance.Instance.record_xboxwired.flag = 0;
            XboxWiredAdvance.Instance.record_xboxwired.map_key.flag = 0;
            XboxWiredAdvance.Instance.record_xboxwired.trigger.flag = 0;
            XboxWiredAdvance.Instance.record_xboxwired.joystick.flag = 0;
            XboxWiredAdvance.Instance.record_xboxwired.rumble.flag = 0;
            XboxWiredAdvance.Instance.record_xboxwired.special_feature.flag = 0;


        }
        /// <summary>
        /// Returns true as soon as any setting departs from the defaults: the emptyKeys map, stick
        /// ranges 0–128, trigger ranges 0–255, rumble level 1 on all four channels, and feature
        /// word 0. Only range entries 0 and 1 of sticks and triggers are checked.
        /// </summary>
        public bool isnotEmptyConfig()
        {
            uint[] keys = XboxWiredAdvance.Instance.record_xboxwired.map_key.mode.key;
            if (keys.Length != emptyKeys.Length)
            {
                return true;
            }
            for (int i = 0; i < keys.Length;++i)
            {
                if (keys[i] != emptyKeys[i])
                {
                    return true;
                }
            }

            if ((XboxWiredAdvance.Instance.record_xboxwired.joystick.range[0].start_value != 0) || (XboxWiredAdvance.Instance.record_xboxwired.joystick.range[1].start_value != 0))
            {
                return true;
            }
            if ((XboxWiredAdvance.Instance.record_xboxwired.joystick.range[0].end_value != 128) || (XboxWiredAdvance.Instance.record_xboxwired.joystick.range[1].end_value != 128))
            {
                return true;
            }

            if ((XboxWiredAdvance.Instance.record_xboxwired.trigger.range[0].start_value != 0) || (XboxWiredAdvance.Instance.record_xboxwired.trigger.range[1].start_value != 0))
            {
                return true;
            }
            if ((XboxWiredAdvance.Instance.record_xboxwired.trigger.range[0].end_value != 255) || (XboxWiredAdvance.Instance.record_xboxwired.trigger.range[1].end_value != 255))
            {
                return true;
            }
            if ((XboxWiredAdvance.Instance.record_xboxwired.rumble.range[0] != 1) || (XboxWiredAdvance.Instance.record_xboxwired.rumble.range[1] != 1) || (XboxWiredAdvance.Instance.record_xboxwired.rumble.range[2] != 1) || (XboxWiredAdvance.Instance.record_xboxwired.rumble.range[3] != 1))
            {
                return true;
            }

            if (XboxWiredAdvance.Instance.record_xboxwired.special_feature.feature != 0)
            {
                return true;
            }
            return false;
        }


    }
}
