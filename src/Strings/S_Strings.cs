/*
 * Supplies the app's fixed interface labels, prompts and status messages in two languages. Every
 * method asks UWPAdvance.Tools.Language.isCN() and returns the Chinese text when it is true and
 * the English text otherwise. Nothing is cached, so each call checks the language again and a
 * caller picks up a language change on its next call. The methods share no state and may be called
 * in any order, and a new label is added as another method with the same two-branch shape.
 */
using System;

namespace UWPAdvance.Strings
{
    /// <summary>
    /// Static and stateless; every member is a parameterless getter returning one of two literal
    /// strings.
    /// </summary>
    public static class S_Strings
    {
        /// <summary>
        /// Returns the unnumbered label for a profile; getPlat1 to getPlat3 append the slot numbers
        /// 1 to 3 in both languages.
        /// </summary>
        public static String getPlat()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Profile";
            return "配置";
        }
        public static String getPlat1()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Profile 1";
            return "配置 1";
        }
        public static String getPlat2()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Profile 2";
            return "配置 2";
        }
        public static String getPlat3()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Profile 3";
            return "配置 3";
        }
        public static String getDelete()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Delete";
            return "删除";
        }
        /// <summary>
        /// Label for an unused profile slot; the English gives only Empty, while the Chinese text
        /// names an unused profile, so the two are not word-for-word matches.
        /// </summary>
        public static String getEmptyPlat()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Empty";
            return "未使用配置";
        }
        /// <summary>
        /// Returns Buttons rather than a word for mapping; this and the next methods name the
        /// settings groups: buttons, sticks, triggers, vibration and direction control.
        /// </summary>
        public static String getMapping()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Buttons";
            return "按键";
        }
        public static String getSticks()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Sticks";
            return "摇杆";
        }

        public static String getTriggers()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Triggers";
            return "扳机键";
        }
        public static String getVibration()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Vibration";
            return "振动";
        }
        public static String getDirectionControl()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Direction Control";
            return "方向控制";
        }
        /// <summary>
        /// Hint for the control that switches tabs, shown alongside getOK and getCancel, which give
        /// Select and Back rather than the words OK and Cancel.
        /// </summary>
        public static String getTabMenu()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Switch Tabs";
            return "切换菜单";
        }
        /// <summary>
        /// Distinct from getOk further down, which returns the literal Ok.
        /// </summary>
        public static String getOK()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Select";
            return "选择";
        }
        public static String getCancel()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Back";
            return "返回";
        }
        public static String getSync()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Sync to device";
            return "同步到设备";
        }
        /// <summary>
        /// Label for returning the device to its default profile; the Chinese text names the
        /// device's default configuration.
        /// </summary>
        public static String getRestoreFactory()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Default Setting";
            return "设备默认配置";
        }
        /// <summary>
        /// Short stick names; getLStick and getRStick below give longer forms that add the L or R
        /// letter.
        /// </summary>
        public static String getLeftSticks()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Left Stick";
            return "左摇杆";
        }
        public static String getRightSticks()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Right Stick";
            return "右摇杆";
        }
        /// <summary>
        /// Warning about turning off the stick centre deadzone; the English text keeps a trailing
        /// space that the Chinese one lacks.
        /// </summary>
        public static String getDeadZoneTip()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "ATTENTION: Disable Deadzone may cause drift. Use at your own risk. ";
            return "关闭摇杆中心死区可能会导致漂移，请谨慎操作。";
        }
        /// <summary>
        /// Shown when writing the deadzone setting fails.
        /// </summary>
        public static String getDeadZoneFailTip()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Write failed, please try again!";
            return "写入失败，请重试";
        }
        /// <summary>
        /// Calibration outcome messages: this one for success, the next for failure.
        /// </summary>
        public static String getCalibrationTip()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Calibration complete";
            return "设备校准已完成";
        }
        public static String getCalibrationfailTip()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Calibration failure, please try again!";
            return "校准失败，请重试";
        }
        public static String getLStick()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Left joystick L";
            return "左摇杆 L";
        }
        public static String getRStick()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Right joystick R";
            return "右摇杆 R";
        }
        /// <summary>
        /// Calibration instruction for the left stick; getRStart gives the same instruction for the
        /// right stick.
        /// </summary>
        public static String getLStart()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Push the left joystick torwards up and turn it clockwise slowly for two turns.";
            return "请将左摇杆推至上方并沿顺时针缓慢转动两圈";
        }
        public static String getRStart()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Push the right joystick torwards up and turn it clockwise slowly for two turns.";
            return "请将右摇杆推至上方并沿顺时针缓慢转动两圈";
        }
        /// <summary>
        /// Progress text shown while calibration runs.
        /// </summary>
        public static String getCalibrating()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Calibrating...";
            return "正在校准...";
        }
        public static String getOk()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Ok";
            return "好";
        }
        /// <summary>
        /// D-pad label, followed by the names of the two direction modes, all-around and
        /// four-directional.
        /// </summary>
        public static String getDpad()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "D-pad";
            return "十字键";
        }
        public static String getAllAround()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "All-around";
            return "全方向";
        }
        public static String getFourDirectional()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Four-directional";
            return "四方向";
        }
        public static String getHeadset()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Headset";
            return "耳机";
        }
        public static String getReset()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Reset";
            return "重置";
        }
        /// <summary>
        /// Prompt shown while no controller is connected.
        /// </summary>
        public static String getSearchDevice()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Please connect your controller";
            return "请连接手柄";
        }
        /// <summary>
        /// Start of the firmware update texts: the Update and Later choices, then the download,
        /// progress, done and failure messages.
        /// </summary>
        public static String getUpdate()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Update";
            return "升级";
        }
        public static String getLater()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Later";
            return "稍后";
        }
        public static String getDownloading()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Downloading firmware...";
            return "正在下载固件...";
        }
        /// <summary>
        /// Both language versions end with a space and warn against unplugging the controller
        /// during the update.
        /// </summary>
        public static String getUpdating()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Updating, do not unplug the controller ";
            return "正在升级，请勿拔出手柄 ";
        }
        public static String getUpdateDone()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Update complete";
            return "升级完成";
        }
        public static String getUpdateFail()
        {
            if (!UWPAdvance.Tools.Language.isCN())
                return "Update failed, please try again!";
            return "升级失败，请重试";
        }
    }
}
