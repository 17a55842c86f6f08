/*
 * Keeps a three-slot profile record, held by the UltimateWiredAdvance singleton, in step with the
 * static UI state classes S_KeyMappings, S_Sticks, S_Triggers, S_Vibration and S_Vibration_new.
 * PrepareRefreshUI copies the slot chosen by getCurslot into those static fields, decoding raw
 * values through BasicAdvanceUI helpers. PrepareWrite goes the other way, rebuilding each
 * sub-record from the static fields and storing it in the same slot. Both do nothing while every
 * slot flag is zero, so a slot must first be marked, for example by writeFlag. Vibration uses one
 * of two encodings chosen by BasicAdvanceUI.version, and reset, isSync and clearALL alter or
 * compare the working record against its reset copy.
 */
using UWPAdvance.Advances;
using UWPAdvance.Tools;
using UWPAdvance.Sticks;
using UWPAdvance.Triggers;
using UWPAdvance.Vibration;
using UWPAdvance.Mode;

namespace UWPAdvance.Gamepad
{
    /// <summary>
    /// Process-wide singleton: the constructor is private, so the only way to get an instance is
    /// through Instance.
    /// </summary>
    public sealed class UltimateWiredAdvanceUI : BasicAdvanceUI
    {
        /// <summary>
        /// Created on the first read of Instance and kept afterwards.
        /// </summary>
        private static UltimateWiredAdvanceUI instance = null;
        /// <summary>
        /// Lock object that guards the null check and the creation in Instance, so two threads
        /// cannot each build an instance.
        /// </summary>
        private static readonly object padlock = new object();

        UltimateWiredAdvanceUI()
        {
        }

        public static UltimateWiredAdvanceUI Instance
        {
            get
            {
                // The lock is taken on every read, which keeps check-and-create atomic at the cost
                // of one lock per access.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new UltimateWiredAdvanceUI();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Loads the current slot into the static UI state in a fixed order: mappings, sticks,
        /// triggers, vibration, special features. readSpecialFeature runs last and sets the flip,
        /// dpad and dead-zone flags on S_Sticks and S_Triggers, which are separate from the range
        /// values set earlier.
        /// </summary>
        public void PrepareRefreshUI()
        {
            // When all three slot flags are zero, the method returns without touching the static
            // UI state, so the UI keeps whatever it already holds.
            if ((UltimateWiredAdvance.Instance.ultimatewired_record.record1.flag == 0)
            && (UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag == 0)
            && (UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag == 0))
            {
                return;
            }
            readMappings();
            readSticks();
            readTriggers();
            readVibration();
            readSpecialFeature();
        }

        /// <summary>
        /// Decodes the current slot's map_key through the inherited getS_Mappings and replaces
        /// S_KeyMappings.KeyMappings. getCurslot is read again for each test. A slot outside 0..2
        /// matches no branch and leaves the mappings unchanged.
        /// </summary>
        void readMappings()
        {
            if (UltimateWiredAdvance.getCurslot() == 0)
            {
                S_KeyMappings.KeyMappings = getS_Mappings(UltimateWiredAdvance.Instance.ultimatewired_record.record1.map_key);
            }
            if (UltimateWiredAdvance.getCurslot() == 1)
            {
                S_KeyMappings.KeyMappings = getS_Mappings(UltimateWiredAdvance.Instance.ultimatewired_record.record2.map_key);
            }
            if (UltimateWiredAdvance.getCurslot() == 2)
            {
                S_KeyMappings.KeyMappings = getS_Mappings(UltimateWiredAdvance.Instance.ultimatewired_record.record3.map_key);
            }
        }


        /// <summary>
        /// Converts the current slot's joystick record with getS_Sticks. Its result is read as four
        /// ints in this order: left start, left end, right start, right end. A slot outside 0..2
        /// leaves S_Sticks untouched.
        /// </summary>
        void readSticks()
        {
            if (UltimateWiredAdvance.getCurslot() == 0)
            {
                // Each of the three branches decodes a different slot's record but writes the same
                // four S_Sticks fields.
                int[] s_values = getS_Sticks(UltimateWiredAdvance.Instance.ultimatewired_record.record1.joystick);
                S_Sticks.leftStart_value = s_values[0];
                S_Sticks.leftEnd_value = s_values[1];
                S_Sticks.rightStart_value = s_values[2];
                S_Sticks.rightEnd_value = s_values[3];
            }
            if (UltimateWiredAdvance.getCurslot() == 1)
            {
                int[] s_values = getS_Sticks(UltimateWiredAdvance.Instance.ultimatewired_record.record2.joystick);
                S_Sticks.leftStart_value = s_values[0];
                S_Sticks.leftEnd_value = s_values[1];
                S_Sticks.rightStart_value = s_values[2];
                S_Sticks.rightEnd_value = s_values[3];
            }
            if (UltimateWiredAdvance.getCurslot() == 2)
            {
                int[] s_values = getS_Sticks(UltimateWiredAdvance.Instance.ultimatewired_record.record3.joystick);
                S_Sticks.leftStart_value = s_values[0];
                S_Sticks.leftEnd_value = s_values[1];
                S_Sticks.rightStart_value = s_values[2];
                S_Sticks.rightEnd_value = s_values[3];
            }
        }

        /// <summary>
        /// Follows the same pattern as readSticks, but for triggers. getS_Triggers gives left
        /// start, left end, right start and right end at indexes 0 to 3, which are copied into
        /// S_Triggers.
        /// </summary>
        void readTriggers()
        {
            if (UltimateWiredAdvance.getCurslot() == 0)
            {
                int[] s_values = getS_Triggers(UltimateWiredAdvance.Instance.ultimatewired_record.record1.trigger);
                S_Triggers.leftStart_value = s_values[0];
                S_Triggers.leftEnd_value = s_values[1];
                S_Triggers.rightStart_value = s_values[2];
                S_Triggers.rightEnd_value = s_values[3];
            }
            if (UltimateWiredAdvance.getCurslot() == 1)
            {
                int[] s_values = getS_Triggers(UltimateWiredAdvance.Instance.ultimatewired_record.record2.trigger);
                S_Triggers.leftStart_value = s_values[0];
                S_Triggers.leftEnd_value = s_values[1];
                S_Triggers.rightStart_value = s_values[2];
                S_Triggers.rightEnd_value = s_values[3];
            }
            if (UltimateWiredAdvance.getCurslot() == 2)
            {
                int[] s_values = getS_Triggers(UltimateWiredAdvance.Instance.ultimatewired_record.record3.trigger);
                S_Triggers.leftStart_value = s_values[0];
                S_Triggers.leftEnd_value = s_values[1];
                S_Triggers.rightStart_value = s_values[2];
                S_Triggers.rightEnd_value = s_values[3];
            }
        }



        /// <summary>
        /// Decodes the older vibration encoding into four UI levels ordered left, right, l2, r2,
        /// matching range[0..3]. A record whose flag is not flag_enable gives 5 for all four.
        /// Otherwise, any range entry above 1 also becomes 5, and an entry of 1 or less goes
        /// through BasicAdvanceUI.getS_VibrationValue. Packed values from getVibration_new with a
        /// nonzero max are at least 256, so they also fall back to 5 here.
        /// </summary>
        public static float[] getS_Vibration(XboxWiredAdvance.rumble_params_record_t_Xbox rumbleRecord)
        {
            float[] s_rumb = new float[4];
            if (rumbleRecord.flag != BasicAdvanceUI.flag_enable)
            {
                s_rumb[0] = 5;
                s_rumb[1] = 5;
                s_rumb[2] = 5;
                s_rumb[3] = 5;
                return s_rumb;
            }

            if (rumbleRecord.range[0] > 1f)
            {
                s_rumb[0] = 5;
            }
            else
            {
                // Only entries at or below 1 reach the converter. Each of the four entries is
                // checked on its own, so one entry above 1 does not affect the others.
                s_rumb[0] = BasicAdvanceUI.getS_VibrationValue(rumbleRecord.range[0]);
            }

            if (rumbleRecord.range[1] > 1f)
            {
                s_rumb[1] = 5;
            }
            else
            {
                s_rumb[1] = BasicAdvanceUI.getS_VibrationValue(rumbleRecord.range[1]);
            }

            if (rumbleRecord.range[2] > 1f)
            {
                s_rumb[2] = 5;
            }
            else
            {
                s_rumb[2] = BasicAdvanceUI.getS_VibrationValue(rumbleRecord.range[2]); ;
            }

            if (rumbleRecord.range[3] > 1f)
            {
                s_rumb[3] = 5;
            }
            else
            {
                s_rumb[3] = BasicAdvanceUI.getS_VibrationValue(rumbleRecord.range[3]);
            }

            return s_rumb;
        }

        /// <summary>
        /// Decodes the newer vibration encoding. Each range float holds an integer with min in bits
        /// 0-7 and max in bits 8-15. The result has eight entries, as min,max pairs for left,
        /// right, l2 and r2. A disabled record, and any entry of 1 or less, gets the defaults:
        /// 25..100 for left and right, and 8..100 for l2 and r2.
        /// </summary>
        public static float[] getS_Vibration_new(XboxWiredAdvance.rumble_params_record_t_Xbox rumbleRecord)
        {
            float[] s_rumb = new float[8];

            if (rumbleRecord.flag != BasicAdvanceUI.flag_enable)
            {
                s_rumb[0] = 25;
                s_rumb[1] = 100;
                s_rumb[2] = 25;
                s_rumb[3] = 100;
                s_rumb[4] = 8;
                s_rumb[5] = 100;
                s_rumb[6] = 8;
                s_rumb[7] = 100;
                return s_rumb;
            }

            // The float is truncated to int before masking. For example, 25625 is 0x6419, which
            // gives min 0x19 = 25 and max 0x64 = 100. Any bits above 15 are dropped.
            int intl = (int)rumbleRecord.range[0];
            int l_min = intl & 0XFF;
            int l_max = (intl & 0XFF00) >> 8;
            int intr = (int)rumbleRecord.range[1];
            int r_min = intr & 0XFF;
            int r_max = (intr & 0XFF00) >> 8;
            int intl2 = (int)rumbleRecord.range[2];
            int l2_min = intl2 & 0XFF;
            int l2_max = (intl2 & 0XFF00) >> 8;
            int intr2 = (int)rumbleRecord.range[3];
            int r2_min = intr2 & 0XFF;
            int r2_max = (intr2 & 0XFF00) >> 8;

            // Any value at or below 1 decodes to a max of 0, so it is treated as unset and
            // replaced by the defaults instead of the decoded bytes.
            if (rumbleRecord.range[0] <= 1f)
            {
                s_rumb[0] = 25;
                s_rumb[1] = 100;
            }
            else
            {
                s_rumb[0] = l_min;
                s_rumb[1] = l_max;
            }

            if (rumbleRecord.range[1] <= 1f)
            {
                s_rumb[2] = 25;
                s_rumb[3] = 100;
            }
            else
            {
                s_rumb[2] = r_min;
                s_rumb[3] = r_max;
            }

            if (rumbleRecord.range[2] <= 1f)
            {
                s_rumb[4] = 8;
                s_rumb[5] = 100;
            }
            else
            {
                s_rumb[4] = l2_min;
                s_rumb[5] = l2_max;
            }

            if (rumbleRecord.range[3] <= 1f)
            {
                s_rumb[6] = 8;
                s_rumb[7] = 100;
            }
            else
            {
                s_rumb[6] = r2_min;
                s_rumb[7] = r2_max;
            }

            return s_rumb;
        }

        /// <summary>
        /// Chooses the encoding by BasicAdvanceUI.version. Version 1.2 and above use the packed
        /// min/max form and write S_Vibration_new. Earlier versions use the single-level form and
        /// write S_Vibration. The float results are truncated to int when stored.
        /// </summary>
        static void readVibration()
        {
            if (BasicAdvanceUI.version >= 1.2)
            {
                if (UltimateWiredAdvance.getCurslot() == 0)
                {
                    float[] s_values = getS_Vibration_new(UltimateWiredAdvance.Instance.ultimatewired_record.record1.rumble);
                    S_Vibration_new.l_value_min = (int)s_values[0];
                    S_Vibration_new.l_value_max = (int)s_values[1];
                    S_Vibration_new.r_value_min = (int)s_values[2];
                    S_Vibration_new.r_value_max = (int)s_values[3];
                    S_Vibration_new.l2_value_min = (int)s_values[4];
                    S_Vibration_new.l2_value_max = (int)s_values[5];
                    S_Vibration_new.r2_value_min = (int)s_values[6];
                    S_Vibration_new.r2_value_max = (int)s_values[7];
                }
                if (UltimateWiredAdvance.getCurslot() == 1)
                {
                    float[] s_values = getS_Vibration_new(UltimateWiredAdvance.Instance.ultimatewired_record.record2.rumble);
                    S_Vibration_new.l_value_min = (int)s_values[0];
                    S_Vibration_new.l_value_max = (int)s_values[1];
                    S_Vibration_new.r_value_min = (int)s_values[2];
                    S_Vibration_new.r_value_max = (int)s_values[3];
                    S_Vibration_new.l2_value_min = (int)s_values[4];
                    S_Vibration_new.l2_value_max = (int)s_values[5];
                    S_Vibration_new.r2_value_min = (int)s_values[6];
                    S_Vibration_new.r2_value_max = (int)s_values[7];
                }
                if (UltimateWiredAdvance.getCurslot() == 2)
                {
                    float[] s_values = getS_Vibration_new(UltimateWiredAdvance.Instance.ultimatewired_record.record3.rumble);
                    S_Vibration_new.l_value_min = (int)s_values[0];
                    S_Vibration_new.l_value_max = (int)s_values[1];
                    S_Vibration_new.r_value_min = (int)s_values[2];
                    S_Vibration_new.r_value_max = (int)s_values[3];
                    S_Vibration_new.l2_value_min = (int)s_values[4];
                    S_Vibration_new.l2_value_max = (int)s_values[5];
                    S_Vibration_new.r2_value_min = (int)s_values[6];
                    S_Vibration_new.r2_value_max = (int)s_values[7];
                }
            }
            else
            {
                if (UltimateWiredAdvance.getCurslot() == 0)
                {
                    float[] s_values = getS_Vibration(UltimateWiredAdvance.Instance.ultimatewired_record.record1.rumble);
                    S_Vibration.l_value = (int)s_values[0];
                    S_Vibration.r_value = (int)s_values[1];
                    S_Vibration.l2_value = (int)s_values[2];
                    S_Vibration.r2_value = (int)s_values[3];
                }
                if (UltimateWiredAdvance.getCurslot() == 1)
                {
                    float[] s_values = getS_Vibration(UltimateWiredAdvance.Instance.ultimatewired_record.record2.rumble);
                    S_Vibration.l_value = (int)s_values[0];
                    S_Vibration.r_value = (int)s_values[1];
                    S_Vibration.l2_value = (int)s_values[2];
                    S_Vibration.r2_value = (int)s_values[3];
                }
                if (UltimateWiredAdvance.getCurslot() == 2)
                {
                    float[] s_values = getS_Vibration(UltimateWiredAdvance.Instance.ultimatewired_record.record3.rumble);
                    S_Vibration.l_value = (int)s_values[0];
                    S_Vibration.r_value = (int)s_values[1];
                    S_Vibration.l2_value = (int)s_values[2];
                    S_Vibration.r2_value = (int)s_values[3];
                }
            }
        }


        /// <summary>
        /// Expands the current slot's special_feature into booleans through getS_SpecialFeature and
        /// copies them to the stick and trigger flags. Indexes 0 to 6, 9 and 10 are read; indexes 7
        /// and 8 are not used here.
        /// </summary>
        static void readSpecialFeature()
        {
            bool[] bools = new bool[9];
            if (UltimateWiredAdvance.getCurslot() == 0)
            {
                bools = getS_SpecialFeature(UltimateWiredAdvance.Instance.ultimatewired_record.record1.special_feature);
            }
            if (UltimateWiredAdvance.getCurslot() == 1)
            {
                bools = getS_SpecialFeature(UltimateWiredAdvance.Instance.ultimatewired_record.record2.special_feature);
            }
            if (UltimateWiredAdvance.getCurslot() == 2)
            {
                bools = getS_SpecialFeature(UltimateWiredAdvance.Instance.ultimatewired_record.record3.special_feature);
            }
            S_Sticks.isLeftX_Flip = bools[0];
            S_Sticks.isLeftY_Flip = bools[1];
            S_Sticks.isRightX_Flip = bools[2];
            S_Sticks.isRightY_Flip = bools[3];
            S_Sticks.isLR_Flip = bools[4];
            S_Triggers.isLR_Flip = bools[5];
            S_Sticks.isDpad = bools[6];
            S_Sticks.DeadZone = bools[9];
            S_Sticks.fourdire = bools[10];
        }

        /// <summary>
        /// Stores the static UI state back into the current slot, mirroring PrepareRefreshUI
        /// section by section. It uses the same guard, so nothing is written until at least one
        /// slot flag is nonzero; writeFlag can set one.
        /// </summary>
        public void PrepareWrite()
        {
            if ((UltimateWiredAdvance.Instance.ultimatewired_record.record1.flag == 0)
            && (UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag == 0)
            && (UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag == 0))
            {
                return;
            }
            writeMappings();
            writeSticks();
            writeTriggers();
            writeVibration();
            writeSpecialFeature();
        }

        /// <summary>
        /// Builds a fresh mode_map_key_record_t from SHBuffer.malloc, marks it with flag_enable,
        /// fills its key table from getMappings, and then assigns it to the slot. The whole
        /// sub-record is replaced, so fields other than flag and mode.key come from the malloc
        /// result, not from the previous record.
        /// </summary>
        void writeMappings()
        {
            BasicAdvance.mode_map_key_record_t map_key = SHBuffer.malloc<BasicAdvance.mode_map_key_record_t>();
            map_key.flag = (uint)flag_enable;
            map_key.mode.key = getMappings();
            if (UltimateWiredAdvance.getCurslot() == 0)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record1.map_key = map_key;
            }
            if (UltimateWiredAdvance.getCurslot() == 1)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record2.map_key = map_key;
            }
            if (UltimateWiredAdvance.getCurslot() == 2)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record3.map_key = map_key;
            }
        }

        /// <summary>
        /// Replaces the slot's joystick record with the one getSticks builds from S_Sticks.
        /// getSticks is called only inside the matching branch.
        /// </summary>
        void writeSticks()
        {
            if (UltimateWiredAdvance.getCurslot() == 0)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record1.joystick = getSticks();
            }
            if (UltimateWiredAdvance.getCurslot() == 1)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record2.joystick = getSticks();
            }
            if (UltimateWiredAdvance.getCurslot() == 2)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record3.joystick = getSticks();
            }
        }


        /// <summary>
        /// Works like writeSticks but for the trigger record, using getTriggers.
        /// </summary>
        void writeTriggers()
        {
            if (UltimateWiredAdvance.getCurslot() == 0)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record1.trigger = getTriggers();
            }
            if (UltimateWiredAdvance.getCurslot() == 1)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record2.trigger = getTriggers();
            }
            if (UltimateWiredAdvance.getCurslot() == 2)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record3.trigger = getTriggers();
            }
        }


        /// <summary>
        /// Builds a record in the older encoding. Each range entry is getVibrationValue applied to
        /// one S_Vibration level, in the order left, right, l2, r2, which is the order
        /// getS_Vibration reads back.
        /// </summary>
        public XboxWiredAdvance.rumble_params_record_t_Xbox getVibration()
        {
            XboxWiredAdvance.rumble_params_record_t_Xbox rumble = SHBuffer.malloc<XboxWiredAdvance.rumble_params_record_t_Xbox>();
            // The flag must be set here, because getS_Vibration and getS_Vibration_new return
            // defaults for any record whose flag is not flag_enable.
            rumble.flag = (uint)flag_enable;
            rumble.range[0] = getVibrationValue(S_Vibration.l_value);
            rumble.range[1] = getVibrationValue(S_Vibration.r_value);
            rumble.range[2] = getVibrationValue(S_Vibration.l2_value);
            rumble.range[3] = getVibrationValue(S_Vibration.r2_value);
            return rumble;
        }

        /// <summary>
        /// Builds a record in the packed encoding read by getS_Vibration_new, with min in the low
        /// byte and max shifted into the next byte. For min 25 and max 100, range[0] is 25 | 25600
        /// = 25625. The decoder masks each value to one byte, so only values in 0..255 read back
        /// unchanged.
        /// </summary>
        public  XboxWiredAdvance.rumble_params_record_t_Xbox getVibration_new()
        {
            XboxWiredAdvance.rumble_params_record_t_Xbox rumble = SHBuffer.malloc<XboxWiredAdvance.rumble_params_record_t_Xbox>();
            rumble.flag = (uint)flag_enable;
            rumble.range[0] = S_Vibration_new.l_value_min | (S_Vibration_new.l_value_max << 8);
            rumble.range[1] = S_Vibration_new.r_value_min | (S_Vibration_new.r_value_max << 8);
            rumble.range[2] = S_Vibration_new.l2_value_min | (S_Vibration_new.l2_value_max << 8);
            rumble.range[3] = S_Vibration_new.r2_value_min | (S_Vibration_new.r2_value_max << 8);
            return rumble;
        }

        /// <summary>
        /// Uses the same version split as readVibration, so a slot is written in the same encoding
        /// it is read in.
        /// </summary>
        public  void writeVibration()
        {
            if (BasicAdvanceUI.version >= 1.2)
            {
                if (UltimateWiredAdvance.getCurslot() == 0)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record1.rumble = getVibration_new();
                }
                if (UltimateWiredAdvance.getCurslot() == 1)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record2.rumble = getVibration_new();
                }
                if (UltimateWiredAdvance.getCurslot() == 2)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record3.rumble = getVibration_new();
                }
            }
            else
            {
                if (UltimateWiredAdvance.getCurslot() == 0)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record1.rumble = getVibration();
                }
                if (UltimateWiredAdvance.getCurslot() == 1)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record2.rumble = getVibration();
                }
                if (UltimateWiredAdvance.getCurslot() == 2)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record3.rumble = getVibration();
                }
            }
        }

       /// <summary>
       /// Packs the current S_Sticks and S_Triggers flags through getSpecialFeature and replaces
       /// the slot's special_feature with the result.
       /// </summary>
       public  void writeSpecialFeature()
        {
            if (UltimateWiredAdvance.getCurslot() == 0)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record1.special_feature = getSpecialFeature();
            }
            if (UltimateWiredAdvance.getCurslot() == 1)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record2.special_feature = getSpecialFeature();
            }
            if (UltimateWiredAdvance.getCurslot() == 2)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record3.special_feature = getSpecialFeature();
            }
        }

        /// <summary>
        /// Marks slot index 0, 1 or 2 by setting its flag to flag_enable; any other index is
        /// ignored. Once any slot flag is set, PrepareRefreshUI and PrepareWrite no longer return
        /// early.
        /// </summary>
        public void writeFlag(int index)
        {
            if (index == 0)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record1.flag = (uint)flag_enable;
            }
            if (index == 1)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag = (uint)flag_enable;
            }
            if (index == 2)
            {
                UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag = (uint)flag_enable;
            }
        }

        /// <summary>
        /// Serializes the working record and the reset copy with SHBuffer.StructToBytes. Returns
        /// true when they differ, so true means the working record no longer matches the reset
        /// copy.
        /// </summary>
        public bool isSync()
        {
            byte[] bytes_1 = SHBuffer.StructToBytes(UltimateWiredAdvance.Instance.ultimatewired_record);
            byte[] bytes_2 = SHBuffer.StructToBytes(UltimateWiredAdvance.Instance.ultimatewired_record_reset);
            // If the lengths differ, the records count as different without checking content.
            if (bytes_1.Length != bytes_2.Length)
            {
                return true;
            }
            for (int i = 0; i < bytes_1.Length; i++)
            {
                // The i > 8 test leaves bytes 0 to 8 out of the comparison. A difference found
                // only in those bytes still returns false.
                if (i > 8 && bytes_1[i] != bytes_2[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if any slot flag equals flag_enable, checking record1, then record2, then
        /// record3. After clearALL all three are zero, so it returns false.
        /// </summary>
        public bool isReset()
        {
            if (UltimateWiredAdvance.Instance.ultimatewired_record.record1.flag == flag_enable)
            {
                return true;
            }
            if (UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag == flag_enable)
            {
                return true;
            }
            if (UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag == flag_enable)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restores one section of the current slot from ultimatewired_record_reset through
        /// SHBuffer.DeepCopyByXml. A menu type not listed here, or a slot outside 0..2, changes
        /// nothing. Mapping and vibration replace only their own sub-record. Sticks and triggers
        /// also rewrite special_feature.feature, split at bit 7.
        /// </summary>
        public void reset(MenuType menuType)
        {
            if (menuType == MenuType.MenuType_Mapping)
            {
                if (UltimateWiredAdvance.getCurslot() == 0)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record1.map_key = SHBuffer.DeepCopyByXml<BasicAdvance.mode_map_key_record_t>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record1.map_key);
                }
                if (UltimateWiredAdvance.getCurslot() == 1)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record2.map_key = SHBuffer.DeepCopyByXml<BasicAdvance.mode_map_key_record_t>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record2.map_key);
                }
                if (UltimateWiredAdvance.getCurslot() == 2)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record3.map_key = SHBuffer.DeepCopyByXml<BasicAdvance.mode_map_key_record_t>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record3.map_key);
                }
            }
            if (menuType == MenuType.MenuType_Sticks)
            {
                if (UltimateWiredAdvance.getCurslot() == 0)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record1.joystick = SHBuffer.DeepCopyByXml<BasicAdvance.joy_params_record_t>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record1.joystick);
                    // In a sticks reset, every feature bit except bit 7 comes from the reset copy,
                    // and bit 7 keeps its current value. For example, reset 0x05 and current 0x80
                    // give 0x85. The ulong mask makes the expression ulong, and the cast brings it
                    // back to uint.
                    uint feature = (uint)(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record1.special_feature.feature & ~(1ul << 7) | UltimateWiredAdvance.Instance.ultimatewired_record.record1.special_feature.feature & (1u << 7));
                    UltimateWiredAdvance.Instance.ultimatewired_record.record1.special_feature.feature = feature;
                }
                if (UltimateWiredAdvance.getCurslot() == 1)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record2.joystick = SHBuffer.DeepCopyByXml<BasicAdvance.joy_params_record_t>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record2.joystick);
                    uint feature = (uint)(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record2.special_feature.feature & ~(1ul << 7) | UltimateWiredAdvance.Instance.ultimatewired_record.record2.special_feature.feature & (1u << 7));
                    UltimateWiredAdvance.Instance.ultimatewired_record.record2.special_feature.feature = feature;
                }
                if (UltimateWiredAdvance.getCurslot() == 2)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record3.joystick = SHBuffer.DeepCopyByXml<BasicAdvance.joy_params_record_t>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record3.joystick);
                    uint feature = (uint)(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record3.special_feature.feature & ~(1ul << 7) | UltimateWiredAdvance.Instance.ultimatewired_record.record3.special_feature.feature & (1u << 7));
                    UltimateWiredAdvance.Instance.ultimatewired_record.record3.special_feature.feature = feature;
                }
            }
            if (menuType == MenuType.MenuType_Trigger)
            {
                if (UltimateWiredAdvance.getCurslot() == 0)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record1.trigger = SHBuffer.DeepCopyByXml<BasicAdvance.trigger_params_record_t>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record1.trigger);
                    // A trigger reset uses the opposite split: only bit 7 comes from the reset
                    // copy, and every other bit keeps its current value. For example, reset 0x05
                    // and current 0x83 give 0x03.
                    uint feature = (uint)(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record1.special_feature.feature & ( 1u << 7) | UltimateWiredAdvance.Instance.ultimatewired_record.record1.special_feature.feature & ~(1ul << 7));
                    UltimateWiredAdvance.Instance.ultimatewired_record.record1.special_feature.feature = feature;
                }
                if (UltimateWiredAdvance.getCurslot() == 1)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record2.trigger = SHBuffer.DeepCopyByXml<BasicAdvance.trigger_params_record_t>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record2.trigger);
                    uint feature = (uint)(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record2.special_feature.feature & (1u << 7) | UltimateWiredAdvance.Instance.ultimatewired_record.record2.special_feature.feature & ~(1ul << 7));
                    UltimateWiredAdvance.Instance.ultimatewired_record.record2.special_feature.feature = feature;
                }
                if (UltimateWiredAdvance.getCurslot() == 2)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record3.trigger = SHBuffer.DeepCopyByXml<BasicAdvance.trigger_params_record_t>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record3.trigger);
                    uint feature = (uint)(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record3.special_feature.feature & (1u << 7) | UltimateWiredAdvance.Instance.ultimatewired_record.record3.special_feature.feature & ~(1ul << 7));
                    UltimateWiredAdvance.Instance.ultimatewired_record.record3.special_feature.feature = feature;
                }
            }
            // A vibration reset copies the stored rumble record as it is, in whichever encoding
            // the reset copy holds.
            if (menuType == MenuType.MenuType_Vibration)
            {
                if (UltimateWiredAdvance.getCurslot() == 0)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record1.rumble = SHBuffer.DeepCopyByXml<XboxWiredAdvance.rumble_params_record_t_Xbox>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record1.rumble);
                }
                if (UltimateWiredAdvance.getCurslot() == 1)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record2.rumble = SHBuffer.DeepCopyByXml<XboxWiredAdvance.rumble_params_record_t_Xbox>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record2.rumble);
                }
                if (UltimateWiredAdvance.getCurslot() == 2)
                {
                    UltimateWiredAdvance.Instance.ultimatewired_record.record3.rumble = SHBuffer.DeepCopyByXml<XboxWiredAdvance.rumble_params_record_t_Xbox>(UltimateWiredAdvance.Instance.ultimatewired_record_reset.record3.rumble);
                }
            }
        }

        /// <summary>
        /// Sets the top-level flag and every sub-record flag of all three slots to zero, leaving
        /// their other fields as they were. Afterwards PrepareRefreshUI and PrepareWrite return
        /// early, and isReset reports false, until writeFlag sets a slot again.
        /// </summary>
        public void clearALL()
        {
            UltimateWiredAdvance.Instance.ultimatewired_record.record1.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record1.map_key.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record1.trigger.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record1.joystick.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record1.rumble.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record1.special_feature.flag = 0;

            UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record2.map_key.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record2.trigger.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record2.joystick.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record2.rumble.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record2.special_feature.flag = 0;

            UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record3.map_key.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record3.trigger.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record3.joystick.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record3.rumble.flag = 0;
            UltimateWiredAdvance.Instance.ultimatewired_record.record3.special_feature.flag = 0;
        }

        /// <summary>
        /// If the current slot is outside 0..2, sets it to 0. A slot already in range is left
        /// alone, and so is its flag.
        /// </summary>
        public static void InitCurslot()
        {
            if (UltimateWiredAdvance.getCurslot() > 2 || UltimateWiredAdvance.getCurslot() < 0)
            {
                // setFlag is called with slot index 0 and flag_enable, the same index the slot was
                // just set to.
                UltimateWiredAdvance.setCurslot(0);
                UltimateWiredAdvance.setFlag(0, BasicAdvanceUI.flag_enable);
            }
        }
    }
}
