/*
 * Holds shared program state as public static fields: references to the main page and to
 * controllers, integer counters and flags, and fixed ARGB colours for the UI. The references start
 * as null and nothing here assigns them, so code that reads them cannot assume they are set. The
 * colours are built with Color.FromArgb, whose first argument is alpha: 255 means fully opaque,
 * while Transparent uses 0.
 */
using UWPAdvance.Platform;
using UWPAdvance.Sticks;
using Windows.UI;

namespace UWPAdvance.Tools
{
    /// <summary>
    /// 这是静态变量类
    /// </summary>
    public static class Const
    {
        // 静态变量
        public static MainPage mainPage = null;
        public static PlatformController platformController = null;

        public static SticksController_JieJi sticksController_Jieji = null;
        public static int click1 = 0;
        public static int click2 = 0;
        public static int click3 = 0;
        public static int cur_index = 0;
        public static int is_sync = 0;

        /// <summary>
        /// 程序主题色
        /// </summary>
        public static Windows.UI.Color themeColor = Color.FromArgb(255, 128, 213, 255);
        /// <summary>
        /// 映射线条颜色
        /// </summary>
        public static Windows.UI.Color mappingLineColor = Color.FromArgb(255, 116, 116, 116);
        /// <summary>
        /// 手柄背景颜色
        /// </summary>
        public static Windows.UI.Color BGColor = Color.FromArgb(255, 23, 23, 23);
        /// <summary>
        /// 透明色
        /// </summary>
        public static Windows.UI.Color Transparent = Color.FromArgb(0, 0, 0, 0);
        /// <summary>
        /// 平台颜色-普通
        /// </summary>
        public static Windows.UI.Color PlatColor = Color.FromArgb(255, 41, 103, 133);
        /// <summary>
        /// 平台颜色-点击事变
        /// </summary>
        public static Windows.UI.Color PlatClickColor = Color.FromArgb(255, 187, 187, 187);
        /// <summary>
        /// Opaque dark grey, the unclicked counterpart of PlatClickColor.
        /// </summary>
        public static Windows.UI.Color PlatUnclickColor = Color.FromArgb(255, 80, 80, 80);



        public static string loadVersionAddress = "http://beta.vendor.example:8080";
    }
}
