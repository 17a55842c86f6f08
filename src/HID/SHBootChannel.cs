/*
 * Drives a gamepad firmware update as a chain of HID command channels, and also offers standalone
 * queries for gamepad info, PID and boot-mode version, plus a change-app command. Every step takes
 * a prepared SHChannel from SHChannelEngineer, sets its timeout in seconds, attaches three
 * handlers, copies its cmd_packet into the shared SHHIDChannel.cmd_packet and sends it; the next
 * step starts only from the previous step's onfinished handler. The main chain runs serial read,
 * boot encode ID read, erase, firmware write, version write and app ID write. It then either posts
 * Notification_UpdateFirmwareDone or, when XControllerUpdate.isUpdateBLE() is true, runs a second
 * chain for the BLE image that ends with the same notice. Firmware headers, lengths for the
 * progress figure and the update flag come from static state on XControllerUpdate.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UWPAdvance.Tools;

namespace UWPAdvance.HID
{
    /// <summary>
    /// All state lives in static fields, and every send overwrites the single
    /// SHHIDChannel.cmd_packet, so the steps depend on running one after another through the
    /// onfinished callbacks.
    /// </summary>
    public static class SHBootChannel
    {
        /// <summary>
        /// Boot command codes: the first ten take 0 through 9 in declaration order,
        /// BOOT_GET_GAMEPAD_INFO_CMD is pinned to 192 and BOOT_NONE_CMD follows at 193.
        /// </summary>
        public enum BOOT_CMD_E
        {
            BOOT_RSP_OK_CMD,
            BOOT_RSP_ERROR_CMD,
            BOOT_WRITE_FLASH_CMD,
            BOOT_ENCRYPT_WRITE_FLASH_CMD,
            BOOT_ERASE_FLASH_CMD,
            BOOT_READ_DATA_CMD,
            BOOT_JUMP_TO_CMD,
            BOOT_RESET_CMD,
            BOOT_GET_DEVICE_PID,
            BOOT_GET_UID,
            BOOT_GET_GAMEPAD_INFO_CMD = 192,
            BOOT_NONE_CMD
        }

        //SHChannelEngineer 使用的指令名
        public enum SH_BOOT_CHANNEL_CMD
        {
            /// <summary>
            /// These aliases take their values from BOOT_CMD_E, so WRITE_FLASH is 2, WRITE_FIRMWARE
            /// 3, ERASE_FLASH 4, READ_FLASH 5, GOTO_APP 6, PID 8 and GET_GAMEPAD_INFO 192;
            /// reordering BOOT_CMD_E changes these codes too.
            /// </summary>
            WRITE_FLASH = BOOT_CMD_E.BOOT_WRITE_FLASH_CMD,
            WRITE_FIRMWARE = BOOT_CMD_E.BOOT_ENCRYPT_WRITE_FLASH_CMD,
            ERASE_FLASH = BOOT_CMD_E.BOOT_ERASE_FLASH_CMD,
            READ_FLASH = BOOT_CMD_E.BOOT_READ_DATA_CMD,
            GOTO_APP = BOOT_CMD_E.BOOT_JUMP_TO_CMD,
            PID = BOOT_CMD_E.BOOT_GET_DEVICE_PID,
            GET_GAMEPAD_INFO = BOOT_CMD_E.BOOT_GET_GAMEPAD_INFO_CMD,
        }

        /// <summary>
        /// Header layout for a firmware image: five 32-bit fields followed by two reserved words
        /// stored inline, 28 bytes when marshalled.
        /// </summary>
        public struct FIRMWARE_HEADER_T
        {
            public uint version;

            public uint desAddress;

            public uint desLen;

            public uint pid;

            public uint mcu;

            /// <summary>
            /// ByValArray places the two reserved words inside the marshalled bytes instead of a
            /// pointer; the managed array stays null until something assigns it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public uint[] reserved;
        }

        /// <summary>
        /// Gamepad info record that Gamepad_infoChannel_onfinished fills from the reply. Marshalled
        /// sequentially, its fields take 46 bytes, and the struct rounds up to 48 for 4-byte
        /// alignment.
        /// </summary>
        public struct GAMEPAD_INFO_T
        {
            public ushort pid;

            public byte sub_pid;

            public byte reserved;

            public uint version;

            /// <summary>
            /// Each of these arrays is three words stored inline, 12 bytes in the marshalled
            /// layout.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public uint[] chip_uid;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public uint[] boot_id;

            public uint boot_id_flash_address;

            public uint application_id_flash_address;

            public uint application_version_flash_address;

            /// <summary>
            /// Last field, at byte offset 44 in the sequential layout: 2 + 1 + 1 + 4 + 12 + 12 + 4
            /// + 4 + 4.
            /// </summary>
            public ushort revision;
        }

        //只按代码使用的长度分配（boot 写 [0..3]，app 读 [w & 0xF]）
        public static uint[] boot_key_index = new uint[4];

        /// <summary>
        /// Sixteen entries; Get_key_data sets only indices 4 through 7, through m_pAppKey.
        /// </summary>
        public static uint[] app_key_index = new uint[16];

        /// <summary>
        /// Null until initialize runs. After that it refers to boot_key_index itself, so writes
        /// through it change that public array.
        /// </summary>
        private static uint[] m_pBootKey;

        /// <summary>
        /// Null until initialize runs. After that it refers to app_key_index itself.
        /// </summary>
        private static uint[] m_pAppKey;

        /// <summary>
        /// Holds the last gamepad info read. It is replaced before Notification_gamepadInfoDone is
        /// posted, so listeners of that notice see the new value.
        /// </summary>
        public static SHBootChannel.GAMEPAD_INFO_T gamepad_Info;

        /// <summary>
        /// The eight getters return fixed constants that Get_key_data copies into the key arrays:
        /// the first four go to the boot array and the last four to the app array.
        /// </summary>
        private static uint get_boot_key_0()
        {
            return 3559411179U;
        }

        private static uint get_boot_key_1()
        {
            return 4048201324U;
        }

        private static uint get_boot_key_2()
        {
            return 2351264212U;
        }

        private static uint get_boot_key_3()
        {
            return 2405949385U;
        }

        private static uint get_boot_key_4()
        {
            return 3076224851U;
        }

        private static uint get_boot_key_5()
        {
            return 529529436U;
        }

        private static uint get_boot_key_6()
        {
            return 3220754243U;
        }

        private static uint get_boot_key_7()
        {
            return 3297993063U;
        }

        /// <summary>
        /// Needs initialize to have set both pointers first; otherwise the first assignment throws
        /// NullReferenceException. Boot values land in boot_key_index[0..3] and app values in
        /// app_key_index[4..7], which fits the four-entry boot array and leaves app indices 0 to 3
        /// and 8 to 15 untouched here.
        /// </summary>
        private static void Get_key_data()
        {
            SHBootChannel.m_pBootKey[0] = SHBootChannel.get_boot_key_0();
            SHBootChannel.m_pBootKey[1] = SHBootChannel.get_boot_key_1();
            SHBootChannel.m_pBootKey[2] = SHBootChannel.get_boot_key_2();
            SHBootChannel.m_pBootKey[3] = SHBootChannel.get_boot_key_3();
            SHBootChannel.m_pAppKey[4] = SHBootChannel.get_boot_key_4();
            SHBootChannel.m_pAppKey[5] = SHBootChannel.get_boot_key_5();
            SHBootChannel.m_pAppKey[6] = SHBootChannel.get_boot_key_6();
            SHBootChannel.m_pAppKey[7] = SHBootChannel.get_boot_key_7();
        }

        private static void initialize()
        {
            // The two assignments and the swap that follows cancel out. After the swap, m_pBootKey
            // points at boot_key_index and m_pAppKey at app_key_index, so the writes to indices 4
            // to 7 go into the 16-entry array. Reordering these lines could aim those writes at
            // the 4-entry array and throw IndexOutOfRangeException.
            SHBootChannel.m_pBootKey = SHBootChannel.app_key_index;
            SHBootChannel.m_pAppKey = SHBootChannel.boot_key_index;
            uint[] pBootKey = SHBootChannel.m_pBootKey;
            SHBootChannel.m_pBootKey = SHBootChannel.m_pAppKey;
            SHBootChannel.m_pAppKey = pBootKey;
            SHBootChannel.Get_key_data();
        }

        private static bool Gamepad_infoChannel_onfinished(SHChannel channel)
        {
            // Reads a GAMEPAD_INFO_T from offset 0 of the channel's received data and stores it
            // before posting the notice; runOnfinished ignores the returned value.
            SHBootChannel.gamepad_Info = SHBuffer.copy<SHBootChannel.GAMEPAD_INFO_T>(channel.m_Custom_config.custom_config_data_src, 0);
            NoticeTools.Instance.postNotice(SHNotificationString.Notification_gamepadInfoDone, null);
            return true;
        }

        /// <summary>
        /// Returning true from an unfinished handler makes SHChannel.runUnfinished restore this
        /// channel's cmd_packet, rearm its timer and generate the next custom data command; every
        /// unfinished handler in this class does the same.
        /// </summary>
        private static bool Gamepad_infoChannel_unfinished(SHChannel channel)
        {
            return true;
        }

        /// <summary>
        /// Returning true lets SHChannel.runOvertime resend until overtimeCount reaches
        /// overtimeTotal, which the constructor sets to 9999. Every overtime handler here returns
        /// true, so a timed-out step is resent rather than dropped.
        /// </summary>
        private static bool Gamepad_infoChannel_overtime(SHChannel channel)
        {
            return true;
        }

        /// <summary>
        /// Sends a standalone info query with a 2-second timeout; the result arrives later through
        /// Gamepad_infoChannel_onfinished, not as a return value.
        /// </summary>
        public static void read_Gamepad_info()
        {
            SHChannel gamepadInfo = SHChannelEngineer.getGamepadInfo();
            gamepadInfo.outTimer = 2;
            gamepadInfo.onfinished += Gamepad_infoChannel_onfinished;
            gamepadInfo.unfinished += Gamepad_infoChannel_unfinished;
            gamepadInfo.overtime += Gamepad_infoChannel_overtime;
            // Copies this channel's packet id into the shared SHHIDChannel field just before
            // sending; runUnfinished and runOvertime repeat the same copy before each resend.
            SHHIDChannel.cmd_packet = gamepadInfo.cmd_packet;
            SHHIDChannel.baseSendSHChannel(gamepadInfo);
        }

        private static bool ReadDeviceSerialChannel_onfinished(SHChannel channel)
        {
            // A finished serial read moves straight on to reading the boot encode ID; a timeout
            // instead resends the serial read.
            SHBootChannel.read_BootEncodeID();
            return true;
        }

        private static bool ReadDeviceSerialChannel_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool ReadDeviceSerialChannel_overtime(SHChannel channel)
        {
            return true;
        }

        /// <summary>
        /// Entry point of the main update chain. The later erase and write steps read
        /// XControllerUpdate.firmwareHeader, so it has to be filled before this call.
        /// </summary>
        public static void read_Serial()
        {
            Debug.WriteLine("read_Serial: " + XControllerUpdate.isUpdate);
            SHChannel readDeviceSerial = SHChannelEngineer.getReadDeviceSerial();
            readDeviceSerial.outTimer = 2;
            readDeviceSerial.onfinished += ReadDeviceSerialChannel_onfinished;
            readDeviceSerial.unfinished += ReadDeviceSerialChannel_unfinished;
            readDeviceSerial.overtime += ReadDeviceSerialChannel_overtime;
            SHHIDChannel.cmd_packet = readDeviceSerial.cmd_packet;
            SHHIDChannel.baseSendSHChannel(readDeviceSerial);
        }

        private static bool ReadBootEncodeChannel_onfinished(SHChannel channel)
        {
            // The erase begins only after the boot encode ID reply has completed.
            SHBootChannel.EraseFlash();
            return true;
        }

        private static bool ReadBootEncodeChannel_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool ReadBootEncodeChannel_overtime(SHChannel channel)
        {
            return true;
        }

        /// <summary>
        /// Private, and reached only from ReadDeviceSerialChannel_onfinished.
        /// </summary>
        private static void read_BootEncodeID()
        {
            Debug.WriteLine("read_BootEncodeID");
            SHChannel readBootEncodeID = SHChannelEngineer.getReadBootEncodeID();
            readBootEncodeID.outTimer = 2;
            readBootEncodeID.onfinished += ReadBootEncodeChannel_onfinished;
            readBootEncodeID.unfinished += ReadBootEncodeChannel_unfinished;
            readBootEncodeID.overtime += ReadBootEncodeChannel_overtime;
            SHHIDChannel.cmd_packet = readBootEncodeID.cmd_packet;
            SHHIDChannel.baseSendSHChannel(readBootEncodeID);
        }

        private static bool EraseFlashChannel_onfinished(SHChannel channel)
        {
            // The firmware write begins only once the erase has finished.
            SHBootChannel.WriteFirmware();
            return true;
        }

        private static bool EraseFlashChannel_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool EraseFlashChannel_overtime(SHChannel channel)
        {
            return true;
        }

        private static void EraseFlash()
        {
            Debug.WriteLine("EraseFlash");
            // Erase is built from the main firmware header; the BLE image goes through
            // EraseFlash_BLE with firmwareHeaderBLE.
            SHChannel eraseFlashChannel = SHChannelEngineer.getEraseFlashChannel(XControllerUpdate.firmwareHeader);
            eraseFlashChannel.outTimer = 2;
            eraseFlashChannel.onfinished += EraseFlashChannel_onfinished;
            eraseFlashChannel.unfinished += EraseFlashChannel_unfinished;
            eraseFlashChannel.overtime += EraseFlashChannel_overtime;
            SHHIDChannel.cmd_packet = eraseFlashChannel.cmd_packet;
            SHHIDChannel.baseSendSHChannel(eraseFlashChannel);
        }

        private static bool WriteFirmwarefileChannel_onfinished(SHChannel channel)
        {
            SHBootChannel.WriteFirmwareVersion();
            return true;
        }

        private static bool WriteFirmwarefileChannel_unfinished(SHChannel channel)
        {
            // Progress spans both images: the total is the main desLen plus the BLE desLen, so the
            // main write stays below 100 when a BLE image is set. Example: desLen 60000 and BLE
            // desLen 40000 with offset 30000 gives 30000 / 100000 * 100 = 30.
            int count = (int)(XControllerUpdate.firmwareHeader.desLen + XControllerUpdate.firmwareHeaderBLE.desLen);
            int progress = (int)((float)channel.m_Custom_config.custom_config_data_offset * 1f / (float)count * 100f);
            NoticeTools.Instance.postNotice(SHNotificationString.Notification_UpdateFirmwareing, progress);
            return true;
        }

        private static bool WriteFirmwarefileChannel_overtime(SHChannel channel)
        {
            return true;
        }

        private static void WriteFirmware()
        {
            Debug.WriteLine("WriteFirmware");
            // Uses the same firmwareHeader that EraseFlash passed for the erase.
            SHChannel writeFirmwarefileChannel = SHChannelEngineer.getWriteFirmwarefileChannel(XControllerUpdate.firmwareHeader);
            writeFirmwarefileChannel.outTimer = 2;
            writeFirmwarefileChannel.onfinished += WriteFirmwarefileChannel_onfinished;
            writeFirmwarefileChannel.unfinished += WriteFirmwarefileChannel_unfinished;
            writeFirmwarefileChannel.overtime += WriteFirmwarefileChannel_overtime;
            SHHIDChannel.cmd_packet = writeFirmwarefileChannel.cmd_packet;
            SHHIDChannel.baseSendSHChannel(writeFirmwarefileChannel);
        }

        private static bool WriteFirmwareVersionChannel_onfinished(SHChannel channel)
        {
            // The main chain writes the version before the app ID; the BLE chain writes them in
            // the opposite order.
            SHBootChannel.WriteAPPID();
            return true;
        }

        private static bool WriteFirmwareVersionChannel_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool WriteFirmwareVersionChannel_overtime(SHChannel channel)
        {
            return true;
        }

        private static void WriteFirmwareVersion()
        {
            Debug.WriteLine("WriteFirmwareVersion");
            SHChannel writeFirmwarefileVersionChannel = SHChannelEngineer.getWriteFirmwarefileVersionChannel();
            writeFirmwarefileVersionChannel.outTimer = 2;
            writeFirmwarefileVersionChannel.onfinished += WriteFirmwareVersionChannel_onfinished;
            writeFirmwarefileVersionChannel.unfinished += WriteFirmwareVersionChannel_unfinished;
            writeFirmwarefileVersionChannel.overtime += WriteFirmwareVersionChannel_overtime;
            SHHIDChannel.cmd_packet = writeFirmwarefileVersionChannel.cmd_packet;
            SHHIDChannel.baseSendSHChannel(writeFirmwarefileVersionChannel);
        }

        private static bool WriteENCRYPTAPPIDChannel_onfinished(SHChannel channel)
        {
            // Branch point: when a BLE image is pending, control passes to the BLE chain, and the
            // done notice then comes from that chain's last step instead of here.
            if (XControllerUpdate.isUpdateBLE())
            {
                SHBootChannel.read_Serial_BLE();
            }
            else
            {
                NoticeTools.Instance.postNotice(SHNotificationString.Notification_UpdateFirmwareDone, null);
            }
            return true;
        }

        private static bool WriteENCRYPTAPPIDChannel_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool WriteENCRYPTAPPIDChannel_overtime(SHChannel channel)
        {
            return true;
        }

        private static void WriteAPPID()
        {
            Debug.WriteLine("WriteAPPID");
            // initialize is private and called only here, so the key arrays are filled just before
            // the app ID channel is built; repeated updates rewrite the same values.
            SHBootChannel.initialize();
            SHChannel writeENCRYPTAPPIDChannel = SHChannelEngineer.getWriteENCRYPTAPPIDChannel();
            // A 1-second timeout, shorter than the 2 seconds used by the other main-chain steps.
            writeENCRYPTAPPIDChannel.outTimer = 1;
            writeENCRYPTAPPIDChannel.onfinished += WriteENCRYPTAPPIDChannel_onfinished;
            writeENCRYPTAPPIDChannel.unfinished += WriteENCRYPTAPPIDChannel_unfinished;
            writeENCRYPTAPPIDChannel.overtime += WriteENCRYPTAPPIDChannel_overtime;
            SHHIDChannel.cmd_packet = writeENCRYPTAPPIDChannel.cmd_packet;
            SHHIDChannel.baseSendSHChannel(writeENCRYPTAPPIDChannel);
        }

        private static bool ChangeAppChannel_onfinished(SHChannel channel)
        {
            // Clears the update flag once the change-app command finishes.
            XControllerUpdate.isUpdate = false;
            return true;
        }

        private static bool ChangeAppChannel_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool ChangeAppChannel_overtime(SHChannel channel)
        {
            Debug.WriteLine("ChangeAppChannel_overtime");
            return true;
        }

        /// <summary>
        /// Sends the channel from getChangeAppChannel without a timeout of its own.
        /// </summary>
        public static void changeApp()
        {
            SHChannel changeAppChannel = SHChannelEngineer.getChangeAppChannel();
            // With outTimer 0, start() creates no timer, so SHChannel's own timer never fires an
            // overtime for this channel. With overtimeTotal 0, if runOvertime is called anyway,
            // the first timeout removes the channel from SHHIDChannel.channels_Custom instead of
            // resending it.
            changeAppChannel.outTimer = 0;
            changeAppChannel.overtimeTotal = 0;
            changeAppChannel.onfinished += ChangeAppChannel_onfinished;
            changeAppChannel.unfinished += ChangeAppChannel_unfinished;
            changeAppChannel.overtime += ChangeAppChannel_overtime;
            SHHIDChannel.cmd_packet = changeAppChannel.cmd_packet;
            SHHIDChannel.baseSendSHChannel(changeAppChannel);
        }

        private static bool PIDChannel_onfinished(SHChannel channel)
        {
            // Only posts the notice; no reply data is read here.
            NoticeTools.Instance.postNotice(SHNotificationString.Notification_GetPID, null);
            return true;
        }

        private static bool PIDChannel_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool PIDChannel_overtime(SHChannel channel)
        {
            return true;
        }

        public static void getPid()
        {
            SHChannel pidchannel = SHChannelEngineer.getPIDChannel();
            pidchannel.outTimer = 2;
            pidchannel.onfinished += PIDChannel_onfinished;
            pidchannel.unfinished += PIDChannel_unfinished;
            pidchannel.overtime += PIDChannel_overtime;
            SHHIDChannel.cmd_packet = pidchannel.cmd_packet;
            SHHIDChannel.baseSendSHChannel(pidchannel);
        }

        private static bool VersionInBootChannel_onfinished(SHChannel channel)
        {
            // Only posts the notice; no reply data is read here.
            NoticeTools.Instance.postNotice(SHNotificationString.Notification_getVersionInBoot, null);
            return true;
        }

        private static bool VersionInBootChannel_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool VersionInBootChannel_overtime(SHChannel channel)
        {
            return true;
        }

        public static void read_Version_InBoot()
        {
            SHChannel versionInBootChannel = SHChannelEngineer.getVersionInBootChannel();
            versionInBootChannel.outTimer = 2;
            versionInBootChannel.onfinished += VersionInBootChannel_onfinished;
            versionInBootChannel.unfinished += VersionInBootChannel_unfinished;
            versionInBootChannel.overtime += VersionInBootChannel_overtime;
            SHHIDChannel.cmd_packet = versionInBootChannel.cmd_packet;
            SHHIDChannel.baseSendSHChannel(versionInBootChannel);
        }

        private static bool BootEncodeID_BLE_onfinished(SHChannel channel)
        {
            // BLE chain: the erase for the BLE image begins only after the BLE boot encode ID read
            // finishes.
            SHBootChannel.EraseFlash_BLE();
            return true;
        }

        private static bool BootEncodeID_BLE_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool BootEncodeID_BLE_overtime(SHChannel channel)
        {
            return true;
        }

        public static void read_BootEncodeID_BLE()
        {
            Debug.WriteLine("read_BootEncodeID_BLE");
            SHChannel readBootEncodeID_BLE = SHChannelEngineer.getReadBootEncodeID_BLE();
            readBootEncodeID_BLE.outTimer = 2;
            readBootEncodeID_BLE.onfinished += BootEncodeID_BLE_onfinished;
            readBootEncodeID_BLE.unfinished += BootEncodeID_BLE_unfinished;
            readBootEncodeID_BLE.overtime += BootEncodeID_BLE_overtime;
            SHHIDChannel.cmd_packet = readBootEncodeID_BLE.cmd_packet;
            SHHIDChannel.baseSendSHChannel(readBootEncodeID_BLE);
        }

        private static bool ReadDeviceSerial_BLE_onfinished(SHChannel channel)
        {
            // BLE chain: a finished BLE serial read moves on to the BLE boot encode ID read.
            SHBootChannel.read_BootEncodeID_BLE();
            return true;
        }

        private static bool ReadDeviceSerial_BLE_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool ReadDeviceSerial_BLE_overtime(SHChannel channel)
        {
            return true;
        }

        /// <summary>
        /// Entry of the BLE chain. WriteENCRYPTAPPIDChannel_onfinished calls it when isUpdateBLE()
        /// is true, and because it is public it can also be started on its own.
        /// </summary>
        public static void read_Serial_BLE()
        {
            Debug.WriteLine("read_Serial_BLE");
            SHChannel readDeviceSerial_BLE = SHChannelEngineer.getReadDeviceSerial_BLE();
            readDeviceSerial_BLE.outTimer = 2;
            readDeviceSerial_BLE.onfinished += ReadDeviceSerial_BLE_onfinished;
            readDeviceSerial_BLE.unfinished += ReadDeviceSerial_BLE_unfinished;
            readDeviceSerial_BLE.overtime += ReadDeviceSerial_BLE_overtime;
            SHHIDChannel.cmd_packet = readDeviceSerial_BLE.cmd_packet;
            SHHIDChannel.baseSendSHChannel(readDeviceSerial_BLE);
        }

        private static bool EraseFlashChannel_BLE_onfinished(SHChannel channel)
        {
            SHBootChannel.WriteFirmware_BLE();
            return true;
        }

        private static bool EraseFlashChannel_BLE_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool EraseFlashChannel_BLE_overtime(SHChannel channel)
        {
            return true;
        }

        private static void EraseFlash_BLE()
        {
            Debug.WriteLine("EraseFlash_BLE");
            SHChannel eraseFlashChannel_BLE = SHChannelEngineer.getEraseFlashChannel_BLE(XControllerUpdate.firmwareHeaderBLE);
            // A 4-second timeout, the longest in this class.
            eraseFlashChannel_BLE.outTimer = 4;
            eraseFlashChannel_BLE.onfinished += EraseFlashChannel_BLE_onfinished;
            eraseFlashChannel_BLE.unfinished += EraseFlashChannel_BLE_unfinished;
            eraseFlashChannel_BLE.overtime += EraseFlashChannel_BLE_overtime;
            SHHIDChannel.cmd_packet = eraseFlashChannel_BLE.cmd_packet;
            SHHIDChannel.baseSendSHChannel(eraseFlashChannel_BLE);
        }

        private static bool WriteFirmwarefileChannel_BLE_onfinished(SHChannel channel)
        {
            // The BLE chain writes the app ID right after the image and before the version.
            SHBootChannel.WriteAPPID_BLE();
            return true;
        }

        private static bool WriteFirmwarefileChannel_BLE_unfinished(SHChannel channel)
        {
            Debug.WriteLine("WriteFirmwarefileChannel_BLE_unfinished:" + channel.m_Custom_config.custom_config_data_offset + "  " + channel.m_Custom_config.custom_config_data_total_len);
            // Offsets the BLE progress by the main image length, so the figure carries on from
            // where the main write stopped. Example: main desLen 60000, BLE desLen 40000 and BLE
            // offset 20000 gives (20000 + 60000) / 100000 * 100 = 80.
            int count = (int)(XControllerUpdate.firmwareHeader.desLen + XControllerUpdate.firmwareHeaderBLE.desLen);
            int progress = (int)((int)(channel.m_Custom_config.custom_config_data_offset + XControllerUpdate.firmwareHeader.desLen) * 1f / count * 100f);
            NoticeTools.Instance.postNotice(SHNotificationString.Notification_UpdateFirmwareing, progress);
            return true;
        }

        private static bool WriteFirmwarefileChannel_BLE_overtime(SHChannel channel)
        {
            return true;
        }

        private static void WriteFirmware_BLE()
        {
            Debug.WriteLine("WriteFirmware_BLE");
            SHChannel writeFirmwarefileChannel_BLE = SHChannelEngineer.getWriteFirmwarefileChannel_BLE(XControllerUpdate.firmwareHeaderBLE);
            writeFirmwarefileChannel_BLE.outTimer = 2;
            writeFirmwarefileChannel_BLE.onfinished += WriteFirmwarefileChannel_BLE_onfinished;
            writeFirmwarefileChannel_BLE.unfinished += WriteFirmwarefileChannel_BLE_unfinished;
            writeFirmwarefileChannel_BLE.overtime += WriteFirmwarefileChannel_BLE_overtime;
            SHHIDChannel.cmd_packet = writeFirmwarefileChannel_BLE.cmd_packet;
            SHHIDChannel.baseSendSHChannel(writeFirmwarefileChannel_BLE);
        }

        private static bool WriteENCRYPTAPPIDChannel_BLE_onfinished(SHChannel channel)
        {
            SHBootChannel.WriteFirmwareVersion_BLE();
            return true;
        }

        private static bool WriteENCRYPTAPPIDChannel_BLE_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool WriteENCRYPTAPPIDChannel_BLE_overtime(SHChannel channel)
        {
            return true;
        }

        /// <summary>
        /// Unlike WriteAPPID, this does not call initialize, so the key arrays hold whatever
        /// initialize last wrote, if it ran.
        /// </summary>
        private static void WriteAPPID_BLE()
        {
            Debug.WriteLine("WriteAPPID_BLE");
            SHChannel writeENCRYPTAPPIDChannel_BLE = SHChannelEngineer.getWriteENCRYPTAPPIDChannel_BLE();
            writeENCRYPTAPPIDChannel_BLE.outTimer = 1;
            writeENCRYPTAPPIDChannel_BLE.onfinished += WriteENCRYPTAPPIDChannel_BLE_onfinished;
            writeENCRYPTAPPIDChannel_BLE.unfinished += WriteENCRYPTAPPIDChannel_BLE_unfinished;
            writeENCRYPTAPPIDChannel_BLE.overtime += WriteENCRYPTAPPIDChannel_BLE_overtime;
            SHHIDChannel.cmd_packet = writeENCRYPTAPPIDChannel_BLE.cmd_packet;
            SHHIDChannel.baseSendSHChannel(writeENCRYPTAPPIDChannel_BLE);
        }

        private static bool WriteFirmwareVersionChannel_BLE_onfinished(SHChannel channel)
        {
            // End of the BLE chain; it posts the same done notice as an update with no BLE image.
            NoticeTools.Instance.postNotice(SHNotificationString.Notification_UpdateFirmwareDone, null);
            return true;
        }

        private static bool WriteFirmwareVersionChannel_BLE_unfinished(SHChannel channel)
        {
            return true;
        }

        private static bool WriteFirmwareVersionChannel_BLE_overtime(SHChannel channel)
        {
            return true;
        }

        private static void WriteFirmwareVersion_BLE()
        {
            Debug.WriteLine("WriteFirmwareVersion_BLE");
            SHChannel writeFirmwarefileVersionChannel_BLE = SHChannelEngineer.getWriteFirmwarefileVersionChannel_BLE();
            writeFirmwarefileVersionChannel_BLE.outTimer = 2;
            writeFirmwarefileVersionChannel_BLE.onfinished += WriteFirmwareVersionChannel_BLE_onfinished;
            writeFirmwarefileVersionChannel_BLE.unfinished += WriteFirmwareVersionChannel_BLE_unfinished;
            writeFirmwarefileVersionChannel_BLE.overtime += WriteFirmwareVersionChannel_BLE_overtime;
            SHHIDChannel.cmd_packet = writeFirmwarefileVersionChannel_BLE.cmd_packet;
            SHHIDChannel.baseSendSHChannel(writeFirmwarefileVersionChannel_BLE);
        }
    }
}
