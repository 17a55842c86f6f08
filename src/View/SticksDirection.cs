/*
 * Repeats the Sticks direction enum with the same values 0 to 8; as a separate type, converting
 * between the two needs a cast.
 */
using UWPAdvance.Tools;
using UWPAdvance.View;

namespace UWPAdvance.View 
{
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
}
