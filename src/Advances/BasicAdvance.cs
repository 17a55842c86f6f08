/*
 * Defines the record layouts that gamepad configurations marshal to bytes. The layouts are a
 * 20-slot key map indexed by MAP_KEY_E, a flag plus two start/end byte ranges for sticks and for
 * triggers, and a flag-plus-feature word. Each array is marked for by-value marshalling so its
 * length is fixed in the byte image.
 */
using System.Runtime.InteropServices;

namespace UWPAdvance.Advances
{
    public class BasicAdvance
    {
        public BasicAdvance()
        {

        }

        /// <summary>
        /// Marshals as a fixed array of MAP_MAX (20) uints. A default instance leaves key null, so
        /// it must be filled with exactly 20 entries before conversion to bytes.
        /// </summary>
        public struct map_key_t {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)MAP_KEY_E.MAP_MAX)]
            public uint[] key;
        };
        public struct mode_map_key_record_t {
            public uint flag;
            public map_key_t mode;
        };
        public struct joy_params_record_t {
            public uint flag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public action_range_t[] range;
        };
        public struct trigger_params_record_t {
            public uint flag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public action_range_t[] range;
        };
        public struct joy_trigger_special_feature_t {
            public uint flag;
            public uint feature;
        };

        public enum MAP_KEY_E
        {
            MAP_A,
            MAP_B,
            MAP_X,
            MAP_Y,
            MAP_L1,
            MAP_R1,
            MAP_L2,
            MAP_R2,
            MAP_L3,
            MAP_R3,
            MAP_SELECT,
            MAP_START,
            MAP_STAR,
            MAP_HOME,
            MAP_UP,
            MAP_DN,
            MAP_LF,
            MAP_RT,
            MAP_P1,
            MAP_P2,
            MAP_MAX
        };

        /// <summary>
        /// Each range is two bytes, so each two-entry range array in the records above marshals as
        /// four bytes.
        /// </summary>
        public struct action_range_t {
            public byte start_value;
            public byte end_value;
        };
    }
}
