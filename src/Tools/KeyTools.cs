/*
 * Tests a key event for a single key each: Escape, Enter or gamepad D-pad left. None of them marks
 * the event as handled.
 */
using Windows.UI.Xaml.Input;

namespace UWPAdvance.Tools
{
    public static class KeyTools
    {
        /// <summary>
        /// 是否按下Escaps键
        /// </summary>
        public static bool isEscape(KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Escape)
                return true;
            return false;
        }
        /// <summary>
        /// 是否按下enter键
        /// </summary>

        public static bool isEnter(KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
                return true;
            return false;
        }
        /// <summary>
        /// 是否按下方向键左
        /// </summary>
        public static bool isGamepadLeft(KeyRoutedEventArgs e)
        {
            if(e.Key == Windows.System.VirtualKey.GamepadDPadLeft)
                return true;
            return false;
        }

    }
}
