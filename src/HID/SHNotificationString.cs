/*
 * Names used as notification keys, grouped in one static class so that senders and listeners use
 * the same strings. The fields are static and not readonly, so any code can reassign them. Some
 * values differ from their field names: Notification_readFileAsyncError holds
 * "Notification_readFileAsyncWithError", Notification_readFileAsyncDone holds
 * "Notification_readFileAsyncWithDone", and Notification_getVersionInBoot holds
 * "Notification_getVersioninBoot". Listeners must match the value, not the field name.
 */
namespace UWPAdvance.HID
{
    //命名通知列表。
    //设备插入 ...
    public static class SHNotificationString
    {
        public static string Notification_FindDevice = "Notification_FindDevice";
        public static string Notification_RemoveDevice = "Notification_RemoveDevice";
        public static string Notification_EnableReport = "Notification_EnableReport";//HID模式已经启动成功
        public static string Notification_Read_CustomConfig_Onfinished = "Notification_Read_CustomConfig_Onfinished";//读取AG配置  返回读数据完成
        public static string Notification_ReadProfileFlag = "Notification_ReadProfileFlag";
        public static string Notification_ReadCurindex = "Notification_ReadCurindex";
        public static string Notification_Write_SaveCustomConfig_Onfinished = "Notification_Write_SaveCustomConfig_Onfinished";
        public static string Notification_ReadKey = "Notification_ReadKey";//按键检测
        public static string Notification_ResetEvent = "Notification_ResetEvent";
        public static string Notification_ReadVersion = "Notification_ReadVersion";//读取固件版本
        public static string Notification_NewFirmwareUpdate = "Notification_NewFirmwareUpdate";//新固件升级
        /// <summary>
        /// The value ends in WithError while the field name does not, so compare by field.
        /// </summary>
        public static string Notification_readFileAsyncError = "Notification_readFileAsyncWithError";//readFileAsync失败
        public static string Notification_readFileAsyncDone = "Notification_readFileAsyncWithDone";//readFileAsync成功
        public static string Notification_findBootDevice = "Notification_findBootDevice";//boot设备出现
        public static string Notification_gamepadInfoDone = "Notification_gamepadInfoDone";//boot设备信息全部绑定成功
        public static string Notification_removeBootDevice = "Notification_removeBootDevice";//boot设备消失

        public static string Notification_UpdateFirmwareDone = "Notification_UpdateFirmwareDone";//固件升级完成
        public static string Notification_UpdateFirmwareing = "Notification_UpdateFirmwareing";//发送bin文件
        public static string Notification_GetPID = "Notification_GetPID";//获取产品PID
        /// <summary>
        /// The value uses a lowercase "in", unlike the field name.
        /// </summary>
        public static string Notification_getVersionInBoot = "Notification_getVersioninBoot";//获取boot模式下的固件版本
        public static string Notification_setPlat = "Notification_setPlat";//oobe情况下设置平台
        public static string Notification_StartCalibration = "Notification_StartCalibration";//开始校准功能
        public static string Notification_EndCalibration = "Notification_EndCalibration";//结束校准功能
    }
}
