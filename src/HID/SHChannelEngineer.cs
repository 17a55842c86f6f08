/*
 * Builds SHChannel command descriptors that a caller sends to the gamepad, adapter or dongle over
 * HID. Each public method creates a new SHChannel, fills m_Custom_config (command code, parameter,
 * flash or data address, payload length and payload buffer), copies the command code into CMD, and
 * returns the channel. Commands from SH_CHANNEL_CMD go out as CMD_PACKET_CUSTOM, except the two
 * calibration commands, which use CMD_PACKET_NONE. Commands from SH_BOOT_CHANNEL_CMD (flash read,
 * erase, firmware and version writes, ID writes, PID, jump to app) use CMD_PACKET_BOOT, and
 * several of them have a _BLE variant. Many builders pass shared static arrays as their data
 * buffers, and the ID-writing builders derive their payload from serial bytes held in those
 * arrays, so a serial read has to be in place before those builders are called.
 */
using UWPAdvance.Advances;
using UWPAdvance.Tools;
using static UWPAdvance.Advances.UltimateWiredAdvance;
using static UWPAdvance.Advances.XboxWiredAdvance;
using static UWPAdvance.Advances.JiejiAdvance;
using static UWPAdvance.HID.SHBootChannel;

namespace UWPAdvance.HID
{
    public static class SHChannelEngineer
    {
        /// <summary>
        /// Eight-byte buffer that only getXboxProfileFlagChannel uses as its data buffer; its
        /// length sets that request's length, so resizing it changes how many bytes are asked for.
        /// </summary>
        private static byte[] profileFlag = new byte[8];
        /// <summary>
        /// Public six-byte payload for getXboxWiredSetVibration. Callers fill it before building
        /// the channel, and that method stores this array reference itself, not a copy made there.
        /// </summary>
        public static byte[] vibrationData_Xbox = new byte[6];

        /// <summary>
        /// Read request for the whole Xbox wired configuration record. The length is the size
        /// SHBuffer.getLength reports for custom_XboxWiredAdvance, and the buffer is the byte form
        /// of XboxWiredAdvance.Instance.record_xboxwired at the moment of the call.
        /// </summary>
        public static SHChannel getXboxWiredReadConfigChannel()
        {
            SHChannel ch = new SHChannel();
            // Every builder in this class sets the offset to 0; custom-path builders also leave
            // the flash address at 0, except the version read.
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHBuffer.getLength<custom_XboxWiredAdvance>();
            // With the offset at 0, data_len always ends up equal to total_len; every builder here
            // repeats this subtraction.
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = 
               SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired);
          

            // cmd and CMD always carry the same code in every builder here, so a new builder
            // should set both.
            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;

            // Set to true in the builders that hand over a buffer meant to receive data, and false
            // in write and payload-free commands, except getReadBootEncodeID.
            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Uses the same READ_CUSTOM_CONFIG command, parameter 0 and address 0 as the full config
        /// read. Only the length (profileFlag.Length, 8) and the target buffer differ, so those two
        /// fields are the only thing that tells the two requests apart.
        /// </summary>
        public static SHChannel getXboxProfileFlagChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.profileFlag.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
               SHChannelEngineer.profileFlag;


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;

            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Carries its single argument in cmd_params and sends no payload (length 0, null source).
        /// Any byte value is passed through unchanged, so the caller decides which values mean
        /// enable or disable.
        /// </summary>
        public static SHChannel setReportEnableChannel(byte isEnable)
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = 0;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;

            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.SET_REPORT_EN;
            ch.m_Custom_config.cmd_params = isEnable;

            ch.CMD = (byte)SH_CHANNEL_CMD.SET_REPORT_EN;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }


        /// <summary>
        /// Sends the byte form of record_xboxwired with WRITE_CUSTOM_CONFIG. The bytes are produced
        /// inside this call, so the record must be edited before calling.
        /// getSaveCustomConfigChannel builds a separate SAVE_GAMEPAD_CONFIG command.
        /// </summary>
        public static SHChannel getXboxWiredWriteConfigChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHBuffer.getLength<custom_XboxWiredAdvance>();
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
               SHBuffer.StructToBytes(XboxWiredAdvance.Instance.record_xboxwired);


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Payload-free SAVE_GAMEPAD_CONFIG command on the custom packet path.
        /// </summary>
        public static SHChannel getSaveCustomConfigChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = 0;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.SAVE_GAMEPAD_CONFIG;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.SAVE_GAMEPAD_CONFIG;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Sends all six bytes currently in vibrationData_Xbox. The length comes from the array, so
        /// the payload size is 6 unless that array is replaced.
        /// </summary>
        public static SHChannel getXboxWiredSetVibration()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.vibrationData_Xbox.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = SHChannelEngineer.vibrationData_Xbox;


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.SET_GAMEPAD_VIBRATION;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.SET_GAMEPAD_VIBRATION;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Payload-free GOTO_BOOT request on the custom packet path. The builders that use boot
        /// command codes further down send CMD_PACKET_BOOT instead.
        /// </summary>
        public static SHChannel getEnterBootChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = 0;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;

            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.GOTO_BOOT;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.GOTO_BOOT;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Four-byte buffer shared by three builders. getVersionChannel and getVersionInBootChannel
        /// pass it as their data buffer, and getWriteFirmwarefileVersionChannel overwrites it with
        /// the firmware header version, so bytes held here are replaced whenever that write builder
        /// runs.
        /// </summary>
        public static byte[] firmwareFile_Version = new byte[4];
        /// <summary>
        /// Only custom-path builder with a nonzero flash address. It uses
        /// APPLICATION_VERSION_ADDRESS, which is fixed during class initialization, before any
        /// method here runs.
        /// </summary>
        public static SHChannel getVersionChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = APPLICATION_VERSION_ADDRESS;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.firmwareFile_Version.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
                SHChannelEngineer.firmwareFile_Version;


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.APPLICATION_VERSION;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.APPLICATION_VERSION;

            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Payload-free UPDATE_SYNC_CMD on the custom packet path.
        /// </summary>
        public static SHChannel getSYNCChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = 0;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.UPDATE_SYNC_CMD;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.UPDATE_SYNC_CMD;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Reads three bytes into the shared curindex buffer with READ_CUSTOM_CONFIG. curindex is
        /// declared below, but as an initialized static it is created before this method can read
        /// it.
        /// </summary>
        public static SHChannel getUltimateCurindexChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            // The length is taken from curindex, so the request always matches that buffer's size
            // (3).
            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.curindex.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = SHChannelEngineer.curindex;

            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;
            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }
        /// <summary>
        /// Base for APPLICATION_VERSION_ADDRESS and APP_ID_FLASH_ADDRESS. Both are computed from it
        /// once during class initialization, so a later assignment to this field would not move
        /// them.
        /// </summary>
        private static uint VIRTUAL_APPLICATION_ADDRESS;
        private static byte[] curindex = new byte[3];
        /// <summary>
        /// Base for BOOT_ID_FLASH_ADDRESS, derived from it once in the same way.
        /// </summary>
        private static uint NVIC_VectTab_FLASH;



        /// <summary>
        /// Static initializers run in textual order, so this sum uses NVIC_VectTab_FLASH as it
        /// stands at that point. It is declared above with no initializer, so it holds its default
        /// then.
        /// </summary>
        private static uint BOOT_ID_FLASH_ADDRESS = SHChannelEngineer.NVIC_VectTab_FLASH + 28;

        /// <summary>
        /// Flash offset of the four-byte application version: base plus 52. Used by the custom-path
        /// version read and by the boot-path version read and write.
        /// </summary>
        private static uint APPLICATION_VERSION_ADDRESS = SHChannelEngineer.VIRTUAL_APPLICATION_ADDRESS + 52;

        /// <summary>
        /// Flash offset where getWriteENCRYPTAPPIDChannel writes the 12-byte derived ID: base plus
        /// 28.
        /// </summary>
        private static uint APP_ID_FLASH_ADDRESS = SHChannelEngineer.VIRTUAL_APPLICATION_ADDRESS + 28;


        /// <summary>
        /// Packs four byte constants into one uint, lowest first: the first constant fills bits 0–7
        /// and the last fills bits 24–31. getReadDeviceSerial uses the result as it is, while
        /// getReadDeviceSerial_BLE ORs VIRTUAL_APPLICATION_ADDRESS_BLE into it.
        /// </summary>
        private static uint Get_BOOT_ENCODE_ID_ADDRESS()
        {
            return
                (0xE8) |
                (0xF7 << 8) |
                (0xFF << 16) |
                (0x1F << 24);
        }

        /// <summary>
        /// First boot-path builder. It requests GAMEPAD_INFO_T-sized data with a buffer made by
        /// SHBuffer.StructToBytes from SHBootChannel.gamepad_Info, and marks it CMD_PACKET_BOOT so
        /// the boot command code is read against the boot command set.
        /// </summary>
        public static SHChannel getGamepadInfo()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            // The size comes from SHBuffer.getLength for the struct type, so it follows any change
            // to GAMEPAD_INFO_T's layout.
            ch.m_Custom_config.custom_config_data_total_len = (uint)SHBuffer.getLength<GAMEPAD_INFO_T>();
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
               SHBuffer.StructToBytes(SHBootChannel.gamepad_Info);


            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.GET_GAMEPAD_INFO;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.GET_GAMEPAD_INFO;

            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Reads 12 bytes of flash, at the address from Get_BOOT_ENCODE_ID_ADDRESS, with
        /// Device_Serial as the data buffer. getWriteENCRYPTAPPIDChannel derives its payload from
        /// whatever Device_Serial holds when it is called, so this read has to complete first.
        /// </summary>
        public static SHChannel getReadDeviceSerial()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = SHChannelEngineer.Get_BOOT_ENCODE_ID_ADDRESS();

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.Device_Serial.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = SHChannelEngineer.Device_Serial;

            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;
            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Reads Boot_Serial.Length (12) bytes at BOOT_ID_FLASH_ADDRESS with Boot_Serial as the
        /// buffer. isSave_Custom_config_Pointer is left false here, whereas the other flash reads
        /// in this class set it to true.
        /// </summary>
        public static SHChannel getReadBootEncodeID()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = SHChannelEngineer.BOOT_ID_FLASH_ADDRESS;
            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.Boot_Serial.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = SHChannelEngineer.Boot_Serial;

            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;
            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }



        /// <summary>
        /// Erase request covering desLen bytes from desAddress in the firmware header. There is no
        /// payload, so total_len here gives the erase span, not a buffer size.
        /// </summary>
        public static SHChannel getEraseFlashChannel(FIRMWARE_HEADER_T firmwareHeader)
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = firmwareHeader.desAddress;

            ch.m_Custom_config.custom_config_data_total_len = firmwareHeader.desLen;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;


            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.ERASE_FLASH;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.ERASE_FLASH;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Writes the image from XControllerUpdate.getFirmwareBytes at the header's desAddress. The
        /// length and the data come from two separate calls, which must return equal-length arrays.
        /// The span written is the image length, not desLen, so the erased span and the written
        /// span are set independently.
        /// </summary>
        public static SHChannel getWriteFirmwarefileChannel(FIRMWARE_HEADER_T firmwareHeader)
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = firmwareHeader.desAddress;

            ch.m_Custom_config.custom_config_data_total_len = (uint)XControllerUpdate.getFirmwareBytes().Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = XControllerUpdate.getFirmwareBytes();


            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FIRMWARE;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FIRMWARE;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Serializes firmwareHeader.version low byte first into the shared four-byte buffer; for
        /// example, 0x01020304 becomes 04 03 02 01. It then writes those bytes with WRITE_FLASH at
        /// APPLICATION_VERSION_ADDRESS, the same address getVersionInBootChannel reads.
        /// </summary>
        public static SHChannel getWriteFirmwarefileVersionChannel()
        {
            SHChannelEngineer.firmwareFile_Version[0] = (byte)(XControllerUpdate.firmwareHeader.version & 0xff);
            SHChannelEngineer.firmwareFile_Version[1] = (byte)((XControllerUpdate.firmwareHeader.version >> 8) & 0xff);
            SHChannelEngineer.firmwareFile_Version[2] = (byte)((XControllerUpdate.firmwareHeader.version >> 16) & 0xff);
            SHChannelEngineer.firmwareFile_Version[3] = (byte)((XControllerUpdate.firmwareHeader.version >> 24) & 0xff);


            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            // Same address and buffer as the version reads, so once this is sent, a later read of
            // the version should return these four bytes.
            ch.m_Custom_config.custom_config_data_offset_address = SHChannelEngineer.APPLICATION_VERSION_ADDRESS;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.firmwareFile_Version.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
                SHChannelEngineer.firmwareFile_Version;


            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FLASH;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FLASH;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }


        /// <summary>
        /// Twelve-byte buffers. Device_Serial is the data buffer of getReadDeviceSerial,
        /// Boot_Serial is the data buffer of getReadBootEncodeID, and App_Serial holds the ID that
        /// getWriteENCRYPTAPPIDChannel derives and sends.
        /// </summary>
        private static byte[] Device_Serial = new byte[12];
        private static byte[] Boot_Serial = new byte[12];
        private static byte[] App_Serial = new byte[12];

        /// <summary>
        /// Derives a 12-byte ID from Device_Serial as three independent 32-bit words and writes it
        /// to APP_ID_FLASH_ADDRESS. Each word is built from four bytes, lowest first, then XORed
        /// with the entry of SHBootChannel.app_key_index picked by its low four bits. That table
        /// therefore needs at least 16 entries.
        /// </summary>
        public static SHChannel getWriteENCRYPTAPPIDChannel()
        {
            // Example: bytes 01 02 03 04 give 0x04030201. Its low nibble is 1, so it is XORed with
            // app_key_index[1].
            uint device_serial_1 = (SHChannelEngineer.Device_Serial[0] |
                (uint)SHChannelEngineer.Device_Serial[1] << 8 |
                (uint)SHChannelEngineer.Device_Serial[2] << 16 |
                (uint)SHChannelEngineer.Device_Serial[3] << 24);

            uint serial_1 = device_serial_1 ^ SHBootChannel.app_key_index[device_serial_1 & 0xf];

            // The second word takes bytes 4–7 in the same order. The third word below takes bytes
            // 8–11.
            uint device_serial_2 = (SHChannelEngineer.Device_Serial[4] |
               (uint)SHChannelEngineer.Device_Serial[5] << 8 |
               (uint)SHChannelEngineer.Device_Serial[6] << 16 |
               (uint)SHChannelEngineer.Device_Serial[7] << 24);

            uint serial_2 = device_serial_2 ^ SHBootChannel.app_key_index[device_serial_2 & 0xf];


            uint device_serial_3 = (SHChannelEngineer.Device_Serial[8] |
               (uint)SHChannelEngineer.Device_Serial[9] << 8 |
               (uint)SHChannelEngineer.Device_Serial[10] << 16 |
               (uint)SHChannelEngineer.Device_Serial[11] << 24);

            uint serial_3 = device_serial_3 ^ SHBootChannel.app_key_index[device_serial_3 & 0xf];


            // Prints the three derived words in decimal. Debug.WriteLine only produces output in
            // builds that define DEBUG.
            System.Diagnostics.Debug.WriteLine("App_Serial_1 :  " + serial_1.ToString() + "  "
                + serial_2.ToString() + "  " + serial_3.ToString());

            // Writes each word back out lowest byte first, mirroring the input packing: bytes 0–3
            // from serial_1, 4–7 from serial_2 and 8–11 from serial_3.
            SHChannelEngineer.App_Serial[0] = (byte)(serial_1 & 0xff);
            SHChannelEngineer.App_Serial[1] = (byte)((serial_1 >> 8) & 0xff);
            SHChannelEngineer.App_Serial[2] = (byte)((serial_1 >> 16) & 0xff);
            SHChannelEngineer.App_Serial[3] = (byte)((serial_1 >> 24) & 0xff);


            SHChannelEngineer.App_Serial[4] = (byte)(serial_2 & 0xff);
            SHChannelEngineer.App_Serial[5] = (byte)((serial_2 >> 8) & 0xff);
            SHChannelEngineer.App_Serial[6] = (byte)((serial_2 >> 16) & 0xff);
            SHChannelEngineer.App_Serial[7] = (byte)((serial_2 >> 24) & 0xff);


            SHChannelEngineer.App_Serial[8] = (byte)(serial_3 & 0xff);
            SHChannelEngineer.App_Serial[9] = (byte)((serial_3 >> 8) & 0xff);
            SHChannelEngineer.App_Serial[10] = (byte)((serial_3 >> 16) & 0xff);
            SHChannelEngineer.App_Serial[11] = (byte)((serial_3 >> 24) & 0xff);

            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            // The payload is the shared App_Serial array, so calling this builder again replaces
            // the bytes that an earlier channel refers to.
            ch.m_Custom_config.custom_config_data_offset_address = SHChannelEngineer.APP_ID_FLASH_ADDRESS;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.App_Serial.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = SHChannelEngineer.App_Serial;

            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FLASH;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FLASH;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Payload-free GOTO_APP command on the boot packet path.
        /// </summary>
        public static SHChannel getChangeAppChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = 0;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;


            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.GOTO_APP;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.GOTO_APP;
            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }


        /// <summary>
        /// Public two-byte buffer for getPIDChannel; its length sets the length of that request.
        /// </summary>
        public static byte[] BootPID = new byte[2];

        /// <summary>
        /// Requests the PID with BootPID as the data buffer and isSave_Custom_config_Pointer set,
        /// at address 0.
        /// </summary>
        public static SHChannel getPIDChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.BootPID.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = SHChannelEngineer.BootPID;

            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.PID;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.PID;
            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Reads the four version bytes at APPLICATION_VERSION_ADDRESS with boot READ_FLASH into
        /// firmwareFile_Version. The custom-path getVersionChannel targets the same address and
        /// buffer with APPLICATION_VERSION.
        /// </summary>
        public static SHChannel getVersionInBootChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = SHChannelEngineer.APPLICATION_VERSION_ADDRESS;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.firmwareFile_Version.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
                SHChannelEngineer.firmwareFile_Version;


            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;

            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Reads an ultimate_wired_adapter_info_record_t-sized block. Its buffer is the byte form
        /// of UltimateWiredAdvance.Instance.ultimatewired_record.
        /// </summary>
        public static SHChannel getUltimateWiredChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHBuffer.getLength<ultimate_wired_adapter_info_record_t>();
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
               SHBuffer.StructToBytes(UltimateWiredAdvance.Instance.ultimatewired_record);


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;

            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Write counterpart of getUltimateWiredChannel: the same length and record bytes, sent
        /// with WRITE_CUSTOM_CONFIG and isSave_Custom_config_Pointer false.
        /// </summary>
        public static SHChannel getUltimateWiredwriteChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHBuffer.getLength<ultimate_wired_adapter_info_record_t>();
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
               SHBuffer.StructToBytes(UltimateWiredAdvance.Instance.ultimatewired_record);


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Reads a user_custom_info_record_t-sized block, seeded from the byte form of
        /// JiejiAdvance.Instance.record_Jieji.
        /// </summary>
        public static SHChannel getJiejiChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHBuffer.getLength<user_custom_info_record_t>();
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
               SHBuffer.StructToBytes(JiejiAdvance.Instance.record_Jieji);


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG;

            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Write counterpart of getJiejiChannel. It sends record_Jieji as it is at this call, so
        /// edits to the record must come before.
        /// </summary>
        public static SHChannel getJiejiwriteChannel()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHBuffer.getLength<user_custom_info_record_t>();
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
               SHBuffer.StructToBytes(JiejiAdvance.Instance.record_Jieji);


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }



        /// <summary>
        /// Base merged into every BLE flash address with OR, not addition. The BLE address statics
        /// below copy its value once during class initialization.
        /// </summary>
        static uint VIRTUAL_APPLICATION_ADDRESS_BLE;
        /// <summary>
        /// OR sets bits rather than adding, so this equals base + 6 only when the base's low three
        /// bits are clear. For example, 0x8000 gives 0x8006, and 0x8002 also gives 0x8006.
        /// </summary>
        static uint BOOT_ID_FLASH_ADDRESS_BLE = 6 | VIRTUAL_APPLICATION_ADDRESS_BLE;
        /// <summary>
        /// Two-byte data buffer for getReadBootEncodeID_BLE.
        /// </summary>
        private static byte[] Boot_Serial_BLE = new byte[2];


        /// <summary>
        /// By operator precedence this is (APP_ADDRESS + 6) | base. APP_ADDRESS is declared further
        /// down with no initializer, so the value read here is the one it holds at this point in
        /// initialization.
        /// </summary>
        static uint APP_ID_FLASH_ADDRESS_BLE = SHChannelEngineer.APP_ADDRESS + 6 | VIRTUAL_APPLICATION_ADDRESS_BLE;
        /// <summary>
        /// Sixteen bytes, read by getWriteENCRYPTAPPIDChannel_BLE as eight 16-bit words, lowest
        /// byte first.
        /// </summary>
        private static byte[] Device_Serial_BLE = new byte[16];


        /// <summary>
        /// Reads Boot_Serial_BLE.Length (2) bytes at BOOT_ID_FLASH_ADDRESS_BLE.
        /// </summary>
        public static SHChannel getReadBootEncodeID_BLE()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = SHChannelEngineer.BOOT_ID_FLASH_ADDRESS_BLE;
            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.Boot_Serial_BLE.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = SHChannelEngineer.Boot_Serial_BLE;

            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;
            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Reads 16 bytes into Device_Serial_BLE at the address from Get_BOOT_ENCODE_ID_ADDRESS
        /// with the BLE base ORed in. getWriteENCRYPTAPPIDChannel_BLE folds these bytes, so this
        /// read comes first.
        /// </summary>
        public static SHChannel getReadDeviceSerial_BLE()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = SHChannelEngineer.Get_BOOT_ENCODE_ID_ADDRESS() | VIRTUAL_APPLICATION_ADDRESS_BLE;

            ch.m_Custom_config.custom_config_data_total_len = (uint)SHChannelEngineer.Device_Serial_BLE.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = SHChannelEngineer.Device_Serial_BLE;

            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.READ_FLASH;
            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Same erase request as getEraseFlashChannel, except that the BLE base is ORed into
        /// desAddress; desLen still gives the span.
        /// </summary>
        public static SHChannel getEraseFlashChannel_BLE(FIRMWARE_HEADER_T firmwareHeader)
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = firmwareHeader.desAddress |
                SHChannelEngineer.VIRTUAL_APPLICATION_ADDRESS_BLE;

            ch.m_Custom_config.custom_config_data_total_len = firmwareHeader.desLen;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;


            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.ERASE_FLASH;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.ERASE_FLASH;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }

        /// <summary>
        /// Writes the image from getFirmwareBLEBytes at desAddress with the BLE base ORed in. As in
        /// the plain variant, the length and the data come from two calls that must agree in size.
        /// </summary>
        public static SHChannel getWriteFirmwarefileChannel_BLE(FIRMWARE_HEADER_T firmwareHeader)
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = firmwareHeader.desAddress |
                SHChannelEngineer.VIRTUAL_APPLICATION_ADDRESS_BLE;

            ch.m_Custom_config.custom_config_data_total_len = (uint)XControllerUpdate.getFirmwareBLEBytes().Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src =
                XControllerUpdate.getFirmwareBLEBytes();


            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FIRMWARE;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FIRMWARE;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }


        /// <summary>
        /// Base for APP_ID_FLASH_ADDRESS_BLE and APP_VERSION_FLASH_ADDRESS_BLE, both computed from
        /// the value it holds during class initialization.
        /// </summary>
        static uint APP_ADDRESS;
        /// <summary>
        /// Combined with each 16-bit serial word in getWriteENCRYPTAPPIDChannel_BLE. Only its low
        /// 16 bits survive the ushort cast there.
        /// </summary>
        static int APP_ENCODE_ID_KEY;
        /// <summary>
        /// Folds the 16 bytes of Device_Serial_BLE into one 16-bit ID and writes its two bytes, low
        /// byte first, to APP_ID_FLASH_ADDRESS_BLE. The payload is a new local array, unlike the
        /// plain variant, which reuses a shared buffer.
        /// </summary>
        public static SHChannel getWriteENCRYPTAPPIDChannel_BLE()
        {
            ushort app_Serial = 0;

            ushort[] device_serial_list = new ushort[8];
            for (int i = 0; i < 8; i++)
            {
                // Word i takes byte 2i as its low byte and byte 2i+1 as its high byte; for
                // example, 0x34 then 0x12 gives 0x1234.
                int index = (i) * 2;
                device_serial_list[i] = (ushort)((SHChannelEngineer.Device_Serial_BLE[index]) |
                    (ushort)(SHChannelEngineer.Device_Serial_BLE[index + 1] << 8));
            }



            for (int i = 0; i < 8; i++)
            {
                // Running XOR over the eight words, each combined with the key first. XOR does not
                // depend on order, so swapping words leaves the result unchanged.
                app_Serial ^= (ushort)((device_serial_list[i]) ^ SHChannelEngineer.APP_ENCODE_ID_KEY);
            }


            // Split lowest byte first: 0x1234 becomes {0x34, 0x12}.
            byte[] app_serial_buff = new byte[] { (byte)(app_Serial & 0xff), (byte)((app_Serial >> 8) & 0xff) };
     

            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = SHChannelEngineer.APP_ID_FLASH_ADDRESS_BLE;

            ch.m_Custom_config.custom_config_data_total_len = (uint)app_serial_buff.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = app_serial_buff;

            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FLASH;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FLASH;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }


        /// <summary>
        /// By precedence this is (APP_ADDRESS + 4) | base, computed once during class
        /// initialization.
        /// </summary>
        static uint APP_VERSION_FLASH_ADDRESS_BLE = SHChannelEngineer.APP_ADDRESS + 4 | VIRTUAL_APPLICATION_ADDRESS_BLE;
        /// <summary>
        /// Writes only the low 16 bits of firmwareHeaderBLE.version, low byte first: 0x0102 becomes
        /// {0x02, 0x01}, and any higher bits are dropped.
        /// </summary>
        public static SHChannel getWriteFirmwarefileVersionChannel_BLE()
        {
            byte[] app_version_buff =
                new byte[2] { (byte)(XControllerUpdate.firmwareHeaderBLE.version & 0xff),
                    (byte)((XControllerUpdate.firmwareHeaderBLE.version >> 8) & 0xff) };

            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = SHChannelEngineer.APP_VERSION_FLASH_ADDRESS_BLE;

            ch.m_Custom_config.custom_config_data_total_len = (uint)app_version_buff.Length;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = app_version_buff;

            ch.m_Custom_config.cmd = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FLASH;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FLASH;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_BOOT;
            return ch;
        }


        /// <summary>
        /// Public five-byte data buffer for getJiejiVersion.
        /// </summary>
        public static byte[] version = new byte[5];
        
        /// <summary>
        /// The length is the literal 5 rather than version.Length, so the two must be kept equal if
        /// the buffer changes size.
        /// </summary>
        public static SHChannel getJiejiVersion()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = 5;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = version;


            ch.m_Custom_config.cmd = (ushort)SH_CHANNEL_CMD.JIEJI_DONGLE_VERSION;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (ushort)SH_CHANNEL_CMD.JIEJI_DONGLE_VERSION;

            ch.isSave_Custom_config_Pointer = true;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Payload-free UPDATE_DONGLE command on the custom packet path.
        /// </summary>
        public static SHChannel getJiejiUpdate()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = 0;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.UPDATE_DONGLE;
            ch.m_Custom_config.cmd_params = 0;
            ch.CMD = (byte)SH_CHANNEL_CMD.UPDATE_DONGLE;
            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_CUSTOM;
            return ch;
        }

        /// <summary>
        /// Starts calibration with no payload. Like getCalibrationend, it sets CMD_PACKET_NONE,
        /// whereas every other SH_CHANNEL_CMD builder in this class sets CMD_PACKET_CUSTOM.
        /// </summary>
        public static SHChannel getCalibrationstart()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = 0;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;


            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.UPDATE_CALIBRATION;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.UPDATE_CALIBRATION;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_NONE;
            return ch;
        }

        /// <summary>
        /// Ends calibration and pairs with getCalibrationstart; it has no payload and is also sent
        /// as CMD_PACKET_NONE.
        /// </summary>
        public static SHChannel getCalibrationend()
        {
            SHChannel ch = new SHChannel();
            ch.m_Custom_config.custom_config_data_offset = 0;
            ch.m_Custom_config.custom_config_data_offset_address = 0;

            ch.m_Custom_config.custom_config_data_total_len = 0;
            ch.m_Custom_config.custom_config_data_len = ch.m_Custom_config.custom_config_data_total_len - ch.m_Custom_config.custom_config_data_offset;
            ch.m_Custom_config.custom_config_data_src = null;

            
            ch.m_Custom_config.cmd = (byte)SH_CHANNEL_CMD.UPDATE_CALIBRATION_END;
            ch.m_Custom_config.cmd_params = 0;

            ch.CMD = (byte)SH_CHANNEL_CMD.UPDATE_CALIBRATION_END;

            ch.isSave_Custom_config_Pointer = false;
            ch.cmd_packet = (int)CMD_PACKET.CMD_PACKET_NONE;
            return ch;
        }
    }
}
