/*
 * Holds the shared USB vendor and product ID values, the PID of the controller currently
 * connected, and a mapping from that PID to a numeric type sent to the firmware server.
 */
using System;

namespace UWPAdvance.Tools
{
    public static class PIDVID
    {
        public static UInt32 VID = 0x2DC8;
        public static UInt32 USB_BTValue_Specialised = 0x2006;

        public static  UInt32 xboxWired_PID = 0x807;
        public static UInt32 jieJi_PID = 0x10;
        public static UInt32 jieJi_PID1 = 0x16;
        /// <summary>
        /// Static initializers run in textual order, so jieJi_SetID copies 0x10 from jieJi_PID;
        /// later changes to jieJi_PID do not update it.
        /// </summary>
        public static UInt32 jieJi_SetID = jieJi_PID;
        public static UInt32 jieJi_SetID1 = jieJi_PID1;
        public static UInt32 UltimateWired_PID = 0x811;
        public static UInt32 none_PID = 0xffff;
        /// <summary>
        /// 当前连接设备的PID
        /// </summary>
        public static UInt32 current_PID = none_PID;

        /// <summary>
        /// Returns 36 only when current_PID equals xboxWired_PID; every other value, including
        /// none_PID, is logged and gives 9999.
        /// </summary>
        public static int getType()
        {
            if (current_PID == xboxWired_PID)
                return 36;
            else
            {
                System.Diagnostics.Debug.WriteLine("getType 获取异常 !");
                return 9999;
            }
        }


    }
}
