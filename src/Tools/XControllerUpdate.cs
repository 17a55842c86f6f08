/*
 * Finds a controller in its boot mode through a Windows HID device watcher, holds the single open
 * HidDevice for it, and prepares firmware images from a local update file. addBootDevice starts
 * the watcher; its Added event opens the first matching device and forwards every input report to
 * SHHIDChannel.readBleHidData, while Removed disposes the device and tears down the boot channels.
 * readFileAsync loads the file into firmwareBytes and locates the headers for the current gamepad
 * and for the BLE image, after which getFirmwareBytes and getFirmwareBLEBytes cut out their data.
 * Outgoing messages go through SendMessageToXController, which wraps them in a 65-byte output
 * report, and all of this state lives in static fields shared by these methods.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using UWPAdvance.HID;
using Windows.Devices.Enumeration;
using Windows.Devices.HumanInterfaceDevice;
using Windows.Storage;
using Windows.Storage.Streams;

namespace UWPAdvance.Tools
{
    public static class XControllerUpdate
    {
        /// <summary>
        /// Set when the watcher reports a boot device and cleared when it is removed; isBoot checks
        /// device instead.
        /// </summary>
        public static bool isUpdate = false;
        /// <summary>
        /// The one open boot-mode device; null means none is open, and sends are dropped while it
        /// is null.
        /// </summary>
        public static HidDevice device = null;
        /// <summary>
        /// Header of the record whose id matches the current gamepad; desLen 0 means no such record
        /// was found.
        /// </summary>
        public static SHBootChannel.FIRMWARE_HEADER_T firmwareHeader;
        /// <summary>
        /// Byte position of that header within firmwareBytes; its data follows directly after the
        /// header.
        /// </summary>
        public static int firmwareHeader_offset;

        /// <summary>
        /// Same pair for the record whose id is 0, which is taken as the BLE image.
        /// </summary>
        public static SHBootChannel.FIRMWARE_HEADER_T firmwareHeaderBLE;
        public static int firmwareHeaderBLE_offset;


        /// <summary>
        /// Whole contents of the last update file read by readFileAsync; both images are cut from
        /// this one array.
        /// </summary>
        public static byte[] firmwareBytes;
        public static byte[] firmwareBytesBLE;

        /// <summary>
        /// Held in a static field, so a reference to the watcher remains after addBootDevice
        /// returns.
        /// </summary>
        public static DeviceWatcher osrFx2Watcher = null;
        /// <summary>
        /// The selector matches HID devices by vendor id, product id, usage page and usage id; only
        /// a device presenting all four is reported to the handlers.
        /// </summary>
        public static void addBootDevice()
        {
            ushort vId = 0x2DC8;
            ushort pId = 0x2005;

            ushort usagePage = 0x8C;
            ushort usageId = 0x01;

            osrFx2Watcher = DeviceInformation.CreateWatcher(
                HidDevice.GetDeviceSelector(usagePage, usageId, vId, pId));

            // Register event handlers before starting the watcher.
            osrFx2Watcher.
        Added
        +=
            OsrFx2Watcher_Added;

            osrFx2Watcher.
            Removed +=OsrFx2Watcher_Removed;

            // Start the watcher.
            osrFx2Watcher.Start();
            System.Diagnostics.Debug.WriteLine("addBootDevice");
        }

        /// <summary>
        /// Runs when the matched device goes away: it releases the handle, so isBoot turns false,
        /// then notifies listeners and removes the boot channels.
        /// </summary>
        private static void OsrFx2Watcher_Removed(DeviceWatcher sender, DeviceInformationUpdate args)
        {
            System.Diagnostics.Debug.WriteLine("OsrFx2Watcher_Removed");
            device?.Dispose();
            device = null;
            isUpdate = false;
            NoticeTools.Instance.postNotice(SHNotificationString.Notification_removeBootDevice, null);
            SHHIDChannel.removeAllchannels_Boot();                    
        }

        /// <summary>
        /// Runs for each matching device the watcher reports, including any already present when it
        /// starts; the device is actually opened in EnumerateHidDevices.
        /// </summary>
        private static void OsrFx2Watcher_Added(DeviceWatcher sender, DeviceInformation args)
        {
            System.Diagnostics.Debug.WriteLine("OsrFx2Watcher_Added");
            isUpdate = true;
            EnumerateHidDevices();
        }
        public static bool isBoot()
        {
            if (device != null)
                return true;
            return false;
        }

        /// <summary>
        /// SHBootChannel.gamepad_Info must be set first, because its ids choose which record
        /// becomes the main image. A file that cannot be read, or has no record for the gamepad,
        /// posts Notification_readFileAsyncError with the file name; otherwise
        /// Notification_readFileAsyncDone is posted. Being async void, it lets callers learn the
        /// outcome only through these notices.
        /// </summary>
        public static async void readFileAsync(string fileName)
        {
            try
            {
                StorageFile file = await ApplicationData.Current.LocalFolder.GetFileAsync(fileName);
                IBuffer buffer = await FileIO.
                    ReadBufferAsync(file);
                firmwareBytes = buffer.ToArray();
                getFirmwareHeader();
                // getFirmwareHeader leaves the header at its default when no record matched, so
                // desLen 0 is taken as not found; a matching record with zero data length is
                // treated the same way.
                if (firmwareHeader.desLen == 0)
                {
                    throw new Exception("没有找到 升级程序");
                }
                NoticeTools.Instance.postNotice(SHNotificationString.Notification_readFileAsyncDone,fileName);
            }
            catch (Exception e)
            {
                NoticeTools.Instance.postNotice(SHNotificationString.Notification_readFileAsyncError,fileName);
                System.Diagnostics.Debug.WriteLine("readFileAsync: e:" + e.Message);
            }
        }

        /// <summary>
        /// Walks the file as back-to-back records, each a FIRMWARE_HEADER_T followed by desLen data
        /// bytes, and returns the offset of the first header whose pid equals the given id, or -1.
        /// Example: with a header of H bytes and a first record of desLen 1000, the second header
        /// is read at 1000 + H.
        /// </summary>
        static int get_offsetForUpdatefile(int pid)
        {
            int offset = 0;
            int length = firmwareBytes.Length;
            while (offset < length)
            {
                SHBootChannel.FIRMWARE_HEADER_T firmwareHeader = new SHBootChannel.FIRMWARE_HEADER_T();
                var structBytes = SHBuffer.StructToBytes(firmwareHeader);
                SHBuffer.memcpy(
                        structBytes, 0,
                        firmwareBytes, offset,
                        structBytes.Length
                        );
                firmwareHeader = SHBuffer.copy<SHBootChannel.FIRMWARE_HEADER_T>(structBytes,0);
                if (firmwareHeader.pid == pid)
                {
                    return offset ;
                }
                offset += (int)(firmwareHeader.desLen + structBytes.Length);
            }
            return -1;
        }
        static void getFirmwareHeader()
        {//读取firmware 参数
            // Both headers are reset first, so a failed lookup leaves desLen 0, which
            // readFileAsync and isUpdateBLE read as no image.
            firmwareHeader = default;
            firmwareHeaderBLE = default;
            // The id puts pid in the low bits and sub_pid shifted left by 16 above it, since the
            // shift binds tighter than the OR; for example, pid 0x0010 with sub_pid 0x0002 gives
            // 0x00020010.
            int offset = get_offsetForUpdatefile(SHBootChannel.gamepad_Info.pid | SHBootChannel.gamepad_Info.sub_pid << 16);
            if (offset == -1)
            {
                System.Diagnostics.Debug.WriteLine("没有找到 升级程序");
                return;
            }
            firmwareHeader_offset = offset;
            firmwareHeader = new SHBootChannel.FIRMWARE_HEADER_T();
            var structBytes=SHBuffer.StructToBytes(firmwareHeader);
            SHBuffer.memcpy(
                structBytes, 0,
                firmwareBytes, offset,
                structBytes.Length
                );
            firmwareHeader = SHBuffer.copy<SHBootChannel.FIRMWARE_HEADER_T>(structBytes,0);
            // The BLE header is looked up only once the gamepad image has been found; otherwise it
            // stays at its reset value.
            getFirmwareHeaderBLE();
        }

        static int getFirmwareHeaderOffset(SHBootChannel.FIRMWARE_HEADER_T firmwareHeader)
        { 
            SHBootChannel.FIRMWARE_HEADER_T firmwareHeader_new = new SHBootChannel.FIRMWARE_HEADER_T();
            var structBytes = SHBuffer.StructToBytes(firmwareHeader_new);
            SHBuffer.memcpy(
                structBytes, 0,
                firmwareBytes, (int)(firmwareHeader.desLen + structBytes.Length),
                structBytes.Length
                );
            firmwareHeader_new = SHBuffer.copy<SHBootChannel.FIRMWARE_HEADER_T>(structBytes,0);
            return 0;
        }
        static void getFirmwareHeaderBLE()
        {//读取firmware 参数
            // A record id of 0 marks the BLE image.
            int offset = get_offsetForUpdatefile(0);
            if (offset == -1)
            {
                System.Diagnostics.Debug.WriteLine("没有找到 BLE升级程序");
                return;
            }
            firmwareHeaderBLE_offset = offset;
            firmwareHeaderBLE = new SHBootChannel.FIRMWARE_HEADER_T();
            var structBytes=SHBuffer.StructToBytes(firmwareHeaderBLE);
            SHBuffer.memcpy(
                structBytes, 0,
                firmwareBytes, offset,
                structBytes.Length
                );
            firmwareHeaderBLE = SHBuffer.copy<SHBootChannel.FIRMWARE_HEADER_T>(structBytes,0);
        }
        /// <summary>
        /// Returns a new array holding desLen bytes that start right after the main header; it
        /// relies on readFileAsync having filled firmwareBytes and the header.
        /// </summary>
        public static byte[] getFirmwareBytes()
        {//数据段
            int desLen = (int)firmwareHeader.desLen;
            byte[] lpData = new byte[desLen];
            SHBuffer.memcpy(
                lpData, 0,
                firmwareBytes, firmwareHeader_offset+SHBuffer.getLength<SHBootChannel.FIRMWARE_HEADER_T>(),
                desLen
                );
            return lpData;
        }

        /// <summary>
        /// Same cut for the BLE record; check isUpdateBLE first, since without a BLE image desLen
        /// is 0.
        /// </summary>
        public static byte[] getFirmwareBLEBytes()
        {//数据段
            int desLen = (int)firmwareHeaderBLE.desLen;
            byte[] lpData = new byte[desLen];
            SHBuffer.memcpy(
                lpData, 0,
                firmwareBytes, firmwareHeaderBLE_offset+SHBuffer.getLength< SHBootChannel.FIRMWARE_HEADER_T>(),
                desLen
                );
            return lpData;
        }
        /// <summary>
        /// Opens the first matching device with read-write access, and only while no device is
        /// open, so a later Added event does nothing while one is held. Each input report's bytes
        /// are passed to SHHIDChannel.readBleHidData, and Notification_findBootDevice is posted
        /// once the device is open.
        /// </summary>
        public static async void EnumerateHidDevices()
        {
            if (device == null)
            {
                ushort vId = 0x2DC8;
                ushort pId = 0x2005;

                ushort usagePage = 0x8C;
                ushort usageId = 0x01;
                var devices = await DeviceInformation.FindAllAsync(
                    HidDevice.GetDeviceSelector(usagePage, usageId, vId, pId));

                // With no match, or if FromIdAsync gives null, device stays null and nothing is
                // posted.
                if (devices.Any())
                {
                    device = await HidDevice.FromIdAsync(devices.ElementAt(0).Id, Windows.Storage.FileAccessMode.ReadWrite);

                    System.Diagnostics.Debug.WriteLine("EnumerateHidDevices: "+ device);
                    if (device != null)
                    {

                        //read
                        device.InputReportReceived += async (HidDevice sender,HidInputReportReceivedEventArgs args)=>
                        {
                            SHHIDChannel.readBleHidData(args.Report.Data.ToArray());
                        };
                        NoticeTools.Instance.postNotice(SHNotificationString.Notification_findBootDevice, null);
                    }
                }
            }
        }

        /// <summary>
        /// Fire-and-forget: sendData is async void, so the caller gets no completion or error, and
        /// the message is dropped while no device is open.
        /// </summary>
        public static void SendMessageToXController(byte[] data)
        {
            sendData(data);
        }
        /// <summary>
        /// True only when a BLE record was found with a nonzero data length.
        /// </summary>
        public static bool isUpdateBLE()
        {
            if (firmwareHeaderBLE.desLen == 0)
                return false;
            return true;
        }
        static async void sendData(byte[] bytes)
        {
            if (device == null) return;
            try
            {
                // Payloads longer than 64 bytes are cut to their first 64; shorter ones are
                // zero-padded, so 10 bytes fill positions 1 to 10 and positions 11 to 64 stay 0.
                byte[] reportBytes = new byte[65];
                reportBytes[0] = 0;// 报告ID始终为0x0，因此需要在缓冲区前加一个0
                int length = bytes.Length;
                if (length > reportBytes.Length - 1)
                    length = reportBytes.Length - 1;
                SHBuffer.memcpy(
                    reportBytes, 1,
                    bytes, 0,
                    length
                    );
                // The report object comes from the device, then its data is replaced by the full
                // 65-byte buffer, including the leading report id byte.
                HidOutputReport report = device.CreateOutputReport();

                DataWriter writer = new DataWriter();
                writer.WriteBytes(reportBytes);
                var buffer = writer.DetachBuffer();

                report.Data = buffer;

                await device.SendOutputReportAsync(report);
            }
            catch (Exception e)
            {
                // Send errors are only written to the debug output; the caller is not told.
                System.Diagnostics.Debug.WriteLine("sendData : e "+e.Message);
            }
        }
    }
}
