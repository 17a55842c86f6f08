/*
 * Numbers the three directional inputs and the stick directions; the directions count up from None
 * at 0 to 8 in declaration order.
 */
using UWPAdvance.Tools;
using UWPAdvance.View;

namespace UWPAdvance.Sticks
{
    public enum Dap : int
    {
        Dap_LS = 0,
        Dap_DP = 1,
        Dap_RS = 2
    }

    public enum SticksDirection : int
    {
        SticksDirection_None = 0,
        SticksDirection_Up,
        SticksDirection_Down,
        SticksDirection_Left,
        SticksDirection_Right,
        SticksDirection_Up_Right,
        SticksDirection_Up_Left,
        SticksDirection_Down_Right,
        SticksDirection_Down_Left
    }


    /// <summary>
    /// Static fields shared by every caller, each starting at 0 until set.
    /// </summary>
    public static class S_JiejiSticks
    {
        public static int LS;
        public static int RS;
        public static int DP;
        public static int Reserve;
    }

}
