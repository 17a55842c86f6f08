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
            if (cultureinfo.Name.Equals("zh-CN") || cultureinfo.Name.Equals("zh-SG") || cultureinfo.Name.Equals("zh-TW") || cultureinfo.Name.Equals("zh-HK"))
            {
                return true;
            }
            return false;
        }

        public static System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            return new System.Globalization.CultureInfo(GlobalizationPreferences.Languages[0].ToString());
        }



        public static FontFamily getFont()
        {
            if (Language.isCN())
                return new FontFamily("微软雅黑");
            else
                return new FontFamily("/Assets/GT.ttf#GT Pressura Pro");
        }
    }
}
