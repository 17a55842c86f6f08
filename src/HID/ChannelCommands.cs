/*
 * Defines the numeric codes used on the custom HID channel: packet kinds, custom sub-commands, and
 * a second set of names mapped onto those sub-commands. A struct carries a command, its parameter,
 * the source bytes and offset and length counters.
 */
using System;
using UWPAdvance.Gamepad;
using UWPAdvance.Mode;
using UWPAdvance.Triggers;

namespace UWPAdvance.HID
{
    /// <summary>
    /// Values are explicit and skip 1 to 3, so adding a member does not shift the others.
    /// </summary>
    public enum CMD_PACKET : int
    {
        CMD_PACKET_NONE = 0,
        CMD_PACKET_CUSTOM = 4,
        CMD_PACKET_BOOT = 5,
        CMD_PACKET_TOUCH_CONFIG = 6,
    }

    public enum CUSTOM_CMD_E : int
    {
        CUSTOM_WRITE_DATA_CMD = 0x1,
        CUSTOM_READ_DATA_CMD = 0x2,
        CUSTOM_READ_KEYS_AND_JOY_CMD = 0x3,
        CUSTOM_RSP_OK_CMD = 0x4,
        CUSTOM_RSP_ERROR_CMD = 0x5,
        CUSTOM_SAVE_DATA_CMD = 0x6,
        CUSTOM_HID_REPORT_DATA_SWITCH_CMD = 0x7,

        CUSTOM_SET_RUMBLE_AMP_CMD = 0x8,
        CUSTOM_GET_LINKEY_CMD = 0x9,

        CUSTOM_SET_GAMEPAD_MODE_CMD = 0x0A,

        CUSTOM_READ_FLASH_CMD = 0x0B,

        CUSTOM_ENTER_BOOT_CMD = 0x0C,

        CUSTOM_READ_SLOT_DATA_CMD = 0x0D,

        CUSTOM_POWER_OFF_CMD = 0x0E,
        CUSTOM_SET_CLASSIC_CONNECT_STATE_CMD = 0x0F,

        CUSTOM_SET_HOST_PLATFORM_CMD = 0x10,
        CUSTOM_NONE_CMD = 0x11,

        CUSTOM_CALIBRATION_CMD = 0x36,
        CUSTOM_CALIBRATIONEND_CMD = 0x38,

        CUSTOM_SYNC_CMD = 0x55,
        /// <summary>
        /// 0x100 needs more than one byte, and the UInt16 cmd field in Custom_config is wide enough
        /// to hold it.
        /// </summary>
        CUSTOM_GET_VERSION_CMD = 0x100,
    }

    //SHChannelEngineer 使用的指令名
    public enum SH_CHANNEL_CMD : int
    {
        WRITE_CUSTOM_CONFIG = (int)CUSTOM_CMD_E.CUSTOM_WRITE_DATA_CMD,
        READ_CUSTOM_CONFIG = (int)CUSTOM_CMD_E.CUSTOM_READ_DATA_CMD,
        SAVE_GAMEPAD_CONFIG = (int)CUSTOM_CMD_E.CUSTOM_SAVE_DATA_CMD,
        SET_REPORT_EN = (int)CUSTOM_CMD_E.CUSTOM_HID_REPORT_DATA_SWITCH_CMD,
        SET_GAMEPAD_VIBRATION = (int)CUSTOM_CMD_E.CUSTOM_SET_RUMBLE_AMP_CMD,
        APPLICATION_VERSION = (int)CUSTOM_CMD_E.CUSTOM_READ_FLASH_CMD,
        /// <summary>
        /// GOTO_BOOT and UPDATE_DONGLE share 0x0C, so a switch cannot list both as separate cases,
        /// and ToString on that value may return either name.
        /// </summary>
        GOTO_BOOT = (int)CUSTOM_CMD_E.CUSTOM_ENTER_BOOT_CMD,
        UPDATE_DONGLE = (int)CUSTOM_CMD_E.CUSTOM_ENTER_BOOT_CMD,
        UPDATE_CALIBRATION = (int)CUSTOM_CMD_E.CUSTOM_CALIBRATION_CMD,
        UPDATE_CALIBRATION_END = (int)CUSTOM_CMD_E.CUSTOM_CALIBRATIONEND_CMD,
        UPDATE_SYNC_CMD = (int)CUSTOM_CMD_E.CUSTOM_SYNC_CMD,
        JIEJI_DONGLE_VERSION = (int)CUSTOM_CMD_E.CUSTOM_GET_VERSION_CMD,
    }

    public struct Custom_config
    {
        public uint custom_config_data_offset;
        public uint custom_config_data_offset_address;

        public uint custom_config_data_total_len;
        public uint custom_config_data_len;

        public UInt16 cmd;
        public UInt16 cmd_params;

        /// <summary>
        /// A plain byte array reference without MarshalAs, unlike the arrays in the config records.
        /// </summary>
        public byte[] custom_config_data_src;
    }
}
