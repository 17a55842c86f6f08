/*
 * Chooses UI language-dependent settings from the user's first preferred Windows language: whether
 * it is one of four Chinese regions, and which font family to use.
 */
using System;
using Windows.System.UserProfile;
using Windows.UI.Xaml.Media;

namespace UWPAdvance.Tools
{
    public static class Language
    {

        public static bool isCN()
        {
            System.Globalization.CultureInfo cultureinfo = Language.GetCurrentCultureInfo();
            //Windows 报告的语言带文字子标记（zh-Hans-CN、zh-Hant-TW），去掉后再比较
            string name = cultureinfo.Name.Replace("-Hans", "").Replace("-Hant", "");
            // After the script subtags are removed, zh-Hans-CN becomes zh-CN and matches, but a
            // bare zh-Hans becomes zh and does not.
            if (name.Equals("zh-CN") || name.Equals("zh-SG") || name.Equals("zh-TW") || name.Equals("zh-HK"))
            {
                return true;
            }
            return false;
        }

        public static System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            // Reads only the first entry of the user's language list, which is the top preference.
            return new System.Globalization.CultureInfo(GlobalizationPreferences.Languages[0].ToString());
        }



        public static FontFamily getFont()
        {
            // Chinese locales get the first named system font; every other locale gets the font
            // bundled in the app's Assets folder.
            if (Language.isCN())
                return new FontFamily("微软雅黑");
            else
                return new FontFamily("/Assets/GT.ttf#GT Pressura Pro");
        }
    }
}
