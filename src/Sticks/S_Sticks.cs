/*
 * Holds stick settings as process-wide static fields: a start and end value for each stick plus
 * flags named for flips and other modes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

using static UWPAdvance.Gamepad.JiejiAdvanceUI;

namespace UWPAdvance.Sticks
{
    public static class S_Sticks
    {
        /// <summary>
        /// Starts default to 0 and ends to 127; nothing here checks that a start stays below its
        /// end.
        /// </summary>
        public static int leftStart_value;
        public static int leftEnd_value = 127;
        public static int rightStart_value;
        public static int rightEnd_value = 127;
        /// <summary>
        /// All flags start false; being static and unguarded, any code can change them at any time.
        /// </summary>
        public static bool isLeftX_Flip = false;
        public static bool isLeftY_Flip = false;
        public static bool isRightX_Flip = false;
        public static bool isRightY_Flip = false;
        public static bool isLR_Flip = false;
        public static bool isDpad = false;
        public static bool DeadZone = false;
        public static bool fourdire = false;
       
    }
}
