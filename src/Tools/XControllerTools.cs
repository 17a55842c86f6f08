/*
 * Tracks game controllers reported by D4XGaming device events, accepting only a set of vendor and
 * product ids, and relays their messages to the HID and notification layers. XControllerToolsInit
 * must run first to hook the add and remove events. An accepted new device is stored in myDevices
 * and m_device and gets OnMessageBReceived subscribed; a periodic timer then sends sync messages
 * every 20 ms. Removal of a tracked device reverses these steps and resets the view.
 * SendMessageToXController writes outgoing data through the most recently added device.
 */
using D4XGaming.Devices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices.WindowsRuntime;
using UWPAdvance.HID;
using UWPAdvance.StatusBar;
using Windows.System.Threading;

namespace UWPAdvance.Tools
{
    public static class XControllerTools
    {
        static private uint OUT_REPORT_ID = 0x00000005;
        /// <summary>
        /// All three ids are 5, so a single incoming message id matches both checks in
        /// OnMessageBReceived.
        /// </summary>
        static private uint IN_REPORT_ID = 0x00000005;
        static private uint IN_KEYREPORT_ID = 0x00000005;

        static private D4XGaming.Devices.D4XDevice m_device;
        /// <summary>
        /// Period in seconds, 0.02 giving 20 ms between sync sends.
        /// </summary>
        static private float timerSeconds = 0.02f;
        /// <summary>
        /// Null means no timer is running; initStartTimer and removeTimer use this as their guard.
        /// </summary>
        static private ThreadPoolTimer Timer;
        //初始化监听USB蓝牙插拔
        public static void XControllerToolsInit()
        {
            D4XDevice.D4XDeviceAdded += OnD4XDeviceAdded;
            D4XDevice.D4XDeviceRemoved += OnD4XDeviceRemoved;
        }

        /// <summary>
        /// Devices already accepted; the Contains check keeps a repeated add event from subscribing
        /// twice.
        /// </summary>
        public static List<D4XDevice> myDevices = new List<D4XDevice>();
        static private readonly object myLock = new object();

        //USB蓝牙插入事件
        private static void OnD4XDeviceAdded(object sender, D4XDevice device)
        {
            lock (myLock)
            {
                
                // Events from any other vendor or product id return here and change no state.
                if ((device.HardwareVendorId != PIDVID.VID) ||
                    ((device.HardwareProductId != PIDVID.USB_BTValue_Specialised) &&
                    (device.HardwareProductId != 0x2002) &&
                    (device.HardwareProductId != 0x2003) &&
                    (device.HardwareProductId != PIDVID.jieJi_PID) &&
                    (device.HardwareProductId != PIDVID.jieJi_PID1) &&
                    (device.HardwareProductId != PIDVID.xboxWired_PID)))
                {
                    return;
                }
                Debug.WriteLine("DevicePID: " + device.HardwareProductId.ToString() + "  " + device.HardwareVendorId.ToString());
                // Set before the duplicate check, so a repeated add event for a known device still
                // updates the id and the buttons.
                PIDVID.current_PID = device.HardwareProductId;
                bool isContain = myDevices.Contains(device);

                // Maps raw product ids to the ids used elsewhere: both jieJi ids become their set
                // ids, while 0x2002, 0x2003 and USB_BTValue_Specialised all collapse to
                // UltimateWired_PID.
                if (PIDVID.current_PID == PIDVID.jieJi_PID)
                {
                    PIDVID.current_PID = PIDVID.jieJi_SetID;
                    Const.mainPage.setjiejiButton();
                }
                if (PIDVID.current_PID == PIDVID.jieJi_PID1)
                {
                    PIDVID.current_PID = PIDVID.jieJi_SetID1;
                    Const.mainPage.setjiejiButton();
                }
                if(PIDVID.current_PID == PIDVID.xboxWired_PID)
                {
                    Const.mainPage.setxboxWiredButton();
                }
                if(PIDVID.current_PID == 0x2002 || PIDVID.current_PID == 0x2003 || PIDVID.current_PID == PIDVID.USB_BTValue_Specialised)
                {
                    PIDVID.current_PID = PIDVID.UltimateWired_PID;
                }
                if (!isContain)
                {
                    NoticeTools.Instance.postNotice(SHNotificationString.Notification_FindDevice, null);

                    Debug.WriteLine("[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] D4XDevice(" + device.InstanceId.ToString() + ") Added");
                    Debug.WriteLine("[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] D4XDevice.D4XDevices.Count = " + D4XDevice.D4XDevices.Count.ToString());
                    m_device = device;
                    // Subscribes before storing, so messages from the device start flowing
                    // immediately.
                    device.MessageBReceived += OnMessageBReceived;
                    myDevices.Add(device);
                    m_device = device;
                    // Does nothing if a timer already exists, so a second device adds no extra
                    // timer.
                    initStartTimer();
                }
            }
        }
        // 数据回调
        private static void OnMessageBReceived(D4XGaming.Devices.D4XDevice device, byte messageId, byte[] payloadB)
        {
            // Lowercase hex without leading zeros, e.g. byte 0x0A logs as "a ".
            string hex = "";
            for(int i=0;i<payloadB.Length;++i)
            {
                hex += (payloadB[i].ToString("x")) + " ";
            }
            Debug.WriteLine("readMessageId : " + messageId.ToString() + "  " + hex);

            // With the ids equal, one message goes to readBleHidData and is then also posted as a
            // ReadKey notification.
            if (messageId == IN_REPORT_ID)
            {
                SHHIDChannel.readBleHidData(payloadB);
            }
            if(messageId == IN_KEYREPORT_ID)
            {
                NoticeTools.Instance.postNotice(SHNotificationString.Notification_ReadKey, payloadB);
            }
        }

        //USB蓝牙拔出事件
        private static void OnD4XDeviceRemoved(object sender, D4XDevice device)
        {
            lock (myLock)
            {
                // Cleared on every removal event, before the id filter.
                StatusBarView.isSync = false;

                if ((device.HardwareVendorId != PIDVID.VID) ||
                    ((device.HardwareProductId != PIDVID.USB_BTValue_Specialised) &&
                    (device.HardwareProductId != 0x2002) &&
                    (device.HardwareProductId != 0x2003) &&
                    (device.HardwareProductId != PIDVID.jieJi_PID) &&
                    (device.HardwareProductId != PIDVID.jieJi_PID1) &&
                    (device.HardwareProductId != PIDVID.xboxWired_PID)))
                {
                    return;
                }
                Debug.WriteLine("DevicePID: " + device.HardwareProductId.ToString() + "  " + device.HardwareVendorId.ToString());
                bool isContain = myDevices.Contains(device);

                // Reset for any matching-id removal, even of a device not in myDevices.
                PIDVID.current_PID = 0x00000000;
                if (isContain)
                {
                    Const.mainPage.ResetView();

                    NoticeTools.Instance.postNotice(SHNotificationString.Notification_RemoveDevice, null);

                    Debug.WriteLine("[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] D4XDevice(" + device.InstanceId.ToString() + ") Removed");
                    Debug.WriteLine("[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] D4XDevice.D4XDevices.Count = " + D4XDevice.D4XDevices.Count.ToString());
                    // Unsubscribing and nulling m_device stop callbacks and make
                    // SendMessageToXController return early.
                    device.MessageBReceived -= OnMessageBReceived;
                    myDevices.Remove(device);
                    m_device = null;
                    SHHIDChannel.removeAllchannels_Custom();
                    // The next accepted add starts a fresh timer.
                    removeTimer();
                }
            }
        }
        //配对接口，发送数据
        public static void SendMessageToXController(byte[] data)
        {
            // Null before any accepted add and after removal, so data is dropped silently.
            if( m_device == null)
                return;
            string hex = "";
            for (int i = 0; i < data.Length; ++i)
            {
                hex += (data[i].ToString("x")) + " ";
            }
            Debug.WriteLine("Send :   " + hex);
            // Send exceptions are only logged, so the caller gets no failure signal.
            try
            {
                m_device.SendMessageId(data, OUT_REPORT_ID);
            }
            catch (Exception e)
            {
                Debug.WriteLine("ex: " + e.Message);
            }
        }

        static private void initStartTimer()
        {
            if (Timer != null)
            {
                return;
            }

            TimeSpan periodTimeSpan = TimeSpan.FromSeconds(timerSeconds);
            // The callback runs on a thread-pool thread, not the UI thread.
            Timer = ThreadPoolTimer.CreatePeriodicTimer(new TimerElapsedHandler(syncTimer), periodTimeSpan);
        }
        static private async void syncTimer(ThreadPoolTimer timer)
        {
            SHCustomChannel.sendSYNC();
        }
        static private void removeTimer()
        {
            if (Timer == null)
            {
                return;
            }
            // Clearing the field lets initStartTimer create a new timer later.
            Timer.Cancel();
            Timer = null;
        }
    }
}
