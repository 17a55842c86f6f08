/*
 * Finds and drives one HID game controller that matches a fixed vendor ID, product ID and usage
 * page/usage. addBootDevice starts a DeviceWatcher. Its Added event starts one enumeration at a
 * time; that enumeration opens the first match, sends incoming reports to SHHIDChannel and starts
 * a one-second periodic sync timer. Its Removed event disposes the device, resets shared PID and
 * view state and cancels the timer. The static device, enumerateTask and Timer fields are the
 * state these paths share; myLock guards the Added and Removed handlers. Outgoing bytes are packed
 * into 33-byte output reports with report ID 1.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Devices.HumanInterfaceDevice;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System.Threading;
using UWPAdvance.HID;
using UWPAdvance.StatusBar;

namespace UWPAdvance.Tools
{
    public static class HIDControllerTools
    {
        private static readonly object myLock = new object();

        /// <summary>
        /// Set to true as soon as a matching device is added and to false on removal, before the
        /// device is actually opened or disposed.
        /// </summary>
        public static bool isUpdate = false;

        //创建HidDevice对象
        public static HidDevice device;
        /// <summary>
        /// 当检测硬件到插入时，则会执行里面的方法
        /// </summary>
        public static DeviceWatcher osrFx2Watcher;

        /// <summary>
        /// 启动时扫描设备
        /// </summary>
        public static void addBootDevice()
        {
            UInt16 vid = 0x2DC8;
            UInt16 pid = 0x2005;

            UInt16 usagePage = 0x01;
            UInt16 usageID = 0x10;

            // The same four filter values appear in EnumerateHidDevicesAsync, so the watcher and
            // the enumeration match the same devices.
            string deviceSelector = HidDevice.GetDeviceSelector(usagePage, usageID, vid, pid);

            osrFx2Watcher = DeviceInformation.CreateWatcher(deviceSelector);
            // The handlers must be attached before Start, or devices that are already connected
            // could be reported with no handler attached.
            osrFx2Watcher.Added += OsrFx2Watcher_Added;
            osrFx2Watcher.Removed += OsrFx2Watcher_Removed;
            //枚举目前连上的符合的HID设备
            osrFx2Watcher.Start();
            System.Diagnostics.Debug.WriteLine("addBootDevice");

        }
        static void OsrFx2Watcher_Removed(DeviceWatcher sender, DeviceInformationUpdate args)
        {

            // Holds the same lock as the Added handler, so teardown and the start of an
            // enumeration cannot interleave.
            lock (myLock)
            {
                StatusBarView.isSync = false;
                isUpdate = false;
                // Dispose is skipped when no device was opened; clearing the field lets a later
                // enumeration pass its device == null check.
                device?.Dispose();
                device = null;
                PIDVID.current_PID = PIDVID.none_PID;
                Const.mainPage.ResetView();

                NoticeTools.Instance.postNotice(SHNotificationString.Notification_RemoveDevice, null);

                //移除全部通道
                SHHIDChannel.removeAllchannels_Custom();

                // Cancelling the timer stops the periodic sync sends to a removed controller and
                // lets initStartTimer create a new one on the next attach.
                removeTimer();
            }
        }
        static void OsrFx2Watcher_Added(DeviceWatcher sender, DeviceInformation args)
        {
            System.Diagnostics.Debug.WriteLine("OsrFx2Watcher_Added");
            isUpdate = true;
            lock (myLock)
            {
                //上一次枚举还没打开设备时不再重复枚举
                if (enumerateTask == null || enumerateTask.IsCompleted)
                    enumerateTask = EnumerateHidDevicesAsync();
            }
        }
        /// <summary>
        /// Holds the latest enumeration so the Added handler can tell whether one is still running.
        /// </summary>
        static Task enumerateTask;

        private static async Task EnumerateHidDevicesAsync()
        {
            // Returns at once when a device is already open, so a repeated Added event keeps the
            // existing handle.
            if (device != null)
                return;
            UInt16 vid = 0x2DC8;
            UInt16 pid = 0x2005;

            UInt16 usagePage = 0x01;
            UInt16 usageID = 0x10;

            string deviceSelector = HidDevice.GetDeviceSelector(usagePage, usageID, vid, pid);

            //带着上面的过滤条件去找HID设备
            var devices = await DeviceInformation.FindAllAsync(deviceSelector);

            // An empty result leaves current_PID and the view unchanged.
            if (devices.Any())
            {
                // The PID and the main-page button are set before the open is attempted, so they
                // change even if FromIdAsync returns null.
                PIDVID.current_PID = PIDVID.jieJi_PID;

                Const.mainPage.setjiejiButton();
                //直接vid,pid硬编码的方式取HidDevice对象
                device = await HidDevice.FromIdAsync(devices.ElementAt(0).Id, FileAccessMode.ReadWrite);
                System.Diagnostics.Debug.WriteLine("EnumerateHidDevices: " + device);


                if (device != null)
                {
                    device.InputReportReceived +=
                        async (HidDevice sender, HidInputReportReceivedEventArgs args) =>
                        {
                            // Each input report's raw bytes, including the report ID byte, are
                            // handed to SHHIDChannel on the event's thread.
                            SHHIDChannel.readBleHidData(args.Report.Data.ToArray());

                        };
                    NoticeTools.Instance.postNotice(SHNotificationString.Notification_FindDevice, null);
                    // The sync timer starts only after the report handler and the found-device
                    // notice are in place.
                    initStartTimer();

                }

            }

        }

        static float timerSeconds = 1.0f;
        static ThreadPoolTimer Timer;
        static void initStartTimer()
        {
            // Guard against a second periodic timer if the device is found again while one is
            // still running.
            if (Timer != null)
                return;

            TimeSpan period = TimeSpan.FromSeconds(timerSeconds);


            // With timerSeconds at 1.0 the period is one second, and syncTimer runs on a
            // thread-pool thread.
            Timer = ThreadPoolTimer.CreatePeriodicTimer(
               new TimerElapsedHandler(syncTimer), period);
        }
        /// <summary>
        /// Runs on each tick until removeTimer cancels the timer.
        /// </summary>
        static async void syncTimer(ThreadPoolTimer timer)
        {
            SHCustomChannel.sendSYNC();
        }
        static void removeTimer()
        {
            if (Timer == null)
                return;
            Timer.Cancel();
            Timer = null;

        }

        public static void SendMessageToXController(byte[] data)
        {
            sendData(data);
        }

        /// <summary>
        /// Async void: SendMessageToXController returns before the report is sent, and failures are
        /// only written to the debug log.
        /// </summary>
        private static async void sendData(byte[] bytes)
        {
            // Sending with no open device is silently ignored.
            if (device == null)
                return;
            try
            {
                // Create a new Hid output report for Report ID 1.
                const int reportID = 1;
                // One report-ID byte followed by 32 payload bytes; unused payload bytes stay zero.
                var buffer = new byte[33];
                buffer[0] = reportID;


                // Payload longer than 32 bytes is cut off. For example, 40 input bytes give n =
                // 32, and 5 input bytes fill buffer[1..5].
                int n = bytes.Length;
                if (n > buffer.Length - 1)
                    n = buffer.Length - 1;

                SHBuffer.memcpy(buffer, 1, bytes, 0, n);

                HidOutputReport outputReport = device.CreateOutputReport();

                DataWriter dataWriter = new DataWriter();
                dataWriter.WriteBytes(buffer);
                IBuffer writeStream = dataWriter.DetachBuffer();

                // The whole 33-byte buffer, report ID included, becomes the report data.
                outputReport.Data = writeStream;

                await device.SendOutputReportAsync(outputReport);

            }
            catch (Exception e)
            {

                System.Diagnostics.Debug.WriteLine("sendData : e " + e.Message);
            }
        }



        public static int firmwareHeader_offset = 2;
        public static int firmwareHeaderBLE_offset = 2;

        public static SHBootChannel.FIRMWARE_HEADER_T firmwareHeader = new SHBootChannel.FIRMWARE_HEADER_T();
        public static SHBootChannel.FIRMWARE_HEADER_T firmwareHeaderBLE = new SHBootChannel.FIRMWARE_HEADER_T();


        public static byte[] firmwareBytes;
        public static byte[] firmwareBytesBLE;

    }

}
