/*
 * Classifies the running device from the Windows device-family string. GetDeviceFormFactorType
 * reads the family on every call and maps each known family to a form factor. IsXbox compares
 * against one family and keeps the string in a static field after its first call.
 */
using System;
using Windows.System.Profile;
using Windows.UI.ViewManagement;

namespace UWPAdvance.Tools
{
    public static class DeviceTypeHelper
    {
        public enum DeviceFormFactorType
        {
            Phone,
            Desktop,
            Tablet,
            IoT,
            SurfaceHub,
            Other
        }



        /// <summary>
        /// Set only by IsXbox, on its first call; GetDeviceFormFactorType never reads or writes it.
        /// </summary>
        private static String deviceFamily;


        public static DeviceFormFactorType GetDeviceFormFactorType()
        {
            switch (AnalyticsInfo.VersionInfo.DeviceFamily)
            {
                case "Windows.Mobile":
                    return DeviceFormFactorType.Phone;
                case "Windows.Desktop":
                    // The desktop family is split by input mode: mouse mode gives Desktop and any
                    // other mode, such as touch, gives Tablet, so isPC is true only in mouse mode.
                    return UIViewSettings.GetForCurrentView().UserInteractionMode
                        == UserInteractionMode.Mouse
                        ? DeviceFormFactorType.Desktop : DeviceFormFactorType.Tablet;
                case "Windows.Universal":
                    return DeviceFormFactorType.IoT;
                case "Windows.Team":
                    return DeviceFormFactorType.SurfaceHub;
                default:
                    return DeviceFormFactorType.Other;
            }
        }

        public static bool isPC()
        {
            if (GetDeviceFormFactorType() == DeviceFormFactorType.Desktop)
                return true;

            return false;
        }

        public static bool IsXbox()
        {
            // A null check makes the family string be read once and reused on later calls.
            if (deviceFamily == null)
                deviceFamily = AnalyticsInfo.VersionInfo.DeviceFamily;

            return (deviceFamily == "Windows.Xbox");
        }

    }
}
