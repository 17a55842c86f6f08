/*
 * Shared trigger range values on a 0–255 scale, plus a flag for swapped left/right triggers.
 */
using Windows.UI;

namespace UWPAdvance.Triggers
{
    public static class S_Triggers
    {
        public static int leftStart_value;
        public static int leftEnd_value;
        public static int rightStart_value;
        public static int rightEnd_value;
        public static bool isLR_Flip = false;
    }
}
