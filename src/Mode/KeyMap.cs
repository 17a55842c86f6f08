/*
 * Gives the button codes used in key-mapping arrays. From Start through Swap, each value is one
 * distinct bit, so codes can be ORed into a mask and tested with AND. Share, Logo and My_NUll are
 * plain numbers that do not follow this pattern. A second enum lists four sides for placing
 * mapping buttons.
 */
using UWPAdvance.Tools;

namespace UWPAdvance.Mode
{
    public enum KeyMap : int
    {
        KeyMap_N = 0x0000,
        KeyMap_Start = 0x0001,
        KeyMap_L3 = 0x0002,
        KeyMap_R3 = 0x0004,
        KeyMap_Select = 0x0008,
        KeyMap_X = 0x0010,
        KeyMap_Y = 0x0020,
        KeyMap_Right = 0x0040,
        KeyMap_Left = 0x0080,
        KeyMap_Down = 0x0100,
        KeyMap_Up = 0x0200,
        KeyMap_L1 = 0x0400,
        KeyMap_R1 = 0x0800,
        KeyMap_B = 0x1000,
        KeyMap_A = 0x2000,
        KeyMap_L2 = 0x4000,
        KeyMap_R2 = 0x8000,
        KeyMap_Turbo = 0x010000,
        KeyMap_Home = 0x020000,
        KeyMap_BT_CON = 0x040000,
        KeyMap_ScreenShot = 0x400000,
        KeyMap_Turbo_3 = 0x800000,
        KeyMap_Turbo_Auto = 0x1000000,
        KeyMap_P1 = 0x02000000,
        KeyMap_P2 = 0x4000000,
        KeyMap_Swap = 0x08000000,
        KeyMap_Share = 123,
        KeyMap_Logo = 124,
        KeyMap_My_NUll = 227
    }

    public enum MappingButtonDirection : int
    {
        MappingButtonDirection_Left = 0,
        MappingButtonDirection_Right = 1,
        MappingButtonDirection_Top = 2,
        MappingButtonDirection_Bottom = 3,

    }

}
