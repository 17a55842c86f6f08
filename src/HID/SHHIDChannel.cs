/*
 * Frames command packets for a controller and matches each response to the channel waiting for it.
 * A send runs baseSendSHChannel, which adds the channel to channels_Boot or channels_Custom, then
 * baseChannel, which starts it. Generate_CustomDataCmd then puts a custom_header_t in front of a
 * capped slice of payload, Send_CustomCmdPacket adds the lead byte, and WriteBleHidData picks a
 * transport from the update flags. Responses enter readBleHidData, which parses the header and
 * finds the pending channel. handleChannel copies the payload into that channel's buffer, moves
 * the offset on, and then either finishes and unregisters the channel or asks it for the next
 * packet. The update flags set the packet size and, on receive, where the header sits.
 */
using System;
using System.Collections.Generic;
using UWPAdvance.Tools;

namespace UWPAdvance.HID
{

    public static class SHHIDChannel
    {
        /// <summary>
        /// Packet size for the current send, reset from the update flags on every call to
        /// Generate_CustomDataCmd and Send_CustomCmdPacket.
        /// </summary>
        private static int MAX_ATT_MTU;
        /// <summary>
        /// Written, cast to byte, as the first byte of every outgoing packet; this is the static
        /// field, not the per-channel cmd_packet that baseSendSHChannel tests.
        /// </summary>
        public static int cmd_packet;

        /// <summary>
        /// Wire header copied to and from raw bytes by SHBuffer, so field order and types fix the
        /// byte layout; the fields total 16 bytes.
        /// </summary>
        public struct custom_header_t
        {
            public ushort cmd;
            public ushort cmd_params;
            public uint len;
            public uint total_len;
            public uint offset;
        }

        public static List<SHChannel> channels_Custom = new List<SHChannel>();//做任务的 通道

        public static List<SHChannel> channels_Boot = new List<SHChannel>();//做任务的 boot通道

        public static void readBleHidData(byte[] data)
        {

            // In normal mode the header is read at byte 0 of the incoming report.
            custom_header_t custom_header = SHBuffer.copy<custom_header_t>(data, 0);
            byte[] readData;
            // In update mode the first byte is dropped and the header is read 2 bytes further in,
            // so it sits at byte 3 of the original report.
            if (XControllerUpdate.isUpdate)
            {
                byte[] temp = new byte[data.Length - 1];
                for (int i = 0; i < temp.Length; i++)
                {
                    temp[i] = data[i + 1];
                }
                data = temp;
                custom_header = SHBuffer.copy<custom_header_t>(data, 2);
            }
            // readData is sized by the header length even in update mode; the second copy there
            // fills it from 2 bytes later, so its last 2 bytes keep what the first copy put there.
            readData = new byte[data.Length - SHBuffer.getLength<custom_header_t>()];
            
            SHBuffer.memcpy(readData, 0, data, SHBuffer.getLength<custom_header_t>(), data.Length - SHBuffer.getLength<custom_header_t>());
            if (XControllerUpdate.isUpdate)
            {
                SHBuffer.memcpy(readData, 0, data, SHBuffer.getLength<custom_header_t>() + 2, data.Length - SHBuffer.getLength<custom_header_t>() - 2);
            }
            // The checks below do not use else, so a later match replaces an earlier one; an error
            // response returns before any channel is handled.
            SHChannel channel = null;
            //根据任务的cmd查找任务

            if (custom_header.cmd == (int)CUSTOM_CMD_E.CUSTOM_RSP_OK_CMD)
                channel = getCustomChannelsWithCMD(custom_header.cmd_params);

            if (custom_header.cmd == (int)SHBootChannel.BOOT_CMD_E.BOOT_RSP_OK_CMD)
                channel = getBootChannelsWithCMD(custom_header.cmd_params);

            if (custom_header.cmd == (int)CUSTOM_CMD_E.CUSTOM_RSP_ERROR_CMD)
            {
                Const.mainPage.showViewTip(1);
                System.Diagnostics.Debug.WriteLine("回应出现错误了");
                return;
            }
            // A cmd with low byte 55 and high byte 0x01 is 0x137 = 311, and low byte 57 gives 313;
            // getCalibrationChannelsWithCMD accepts only these two values, and any other high byte
            // drops the packet.
            if ((custom_header.cmd & 0xff) == 55)
            {
                if ((custom_header.cmd & 0xff00) == 0x100)
                {
                    channel = getCalibrationChannelsWithCMD(custom_header.cmd);
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("读到的数据是空值：");
                    return;
                }
            }
            if ((custom_header.cmd & 0xff) == 57)
            {
                if ((custom_header.cmd & 0xff00) == 0x100)
                {

                    channel = getCalibrationChannelsWithCMD(custom_header.cmd);

                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("读到的数据是空值：");
                    return;
                }
            }

            // No pending channel matched, so the response is ignored and no channel state changes.
            if (channel == null)
            {
                System.Diagnostics.Debug.WriteLine("读到的数据是空值：");
                return;
            }

            System.Diagnostics.Debug.WriteLine("header_ptr:cmd:" + custom_header.cmd + "---cmd_params:" + custom_header.cmd_params + "---len:" + custom_header.len + "---total_len:" + custom_header.total_len + "---offset:" + custom_header.offset);
            handleChannel(channel, custom_header, readData);
        }

        /// <summary>
        /// Works on the channel found by readBleHidData and uses the header's len and offset to
        /// decide whether the transfer is complete.
        /// </summary>
        static void handleChannel(SHChannel channel, custom_header_t header, byte[] readData)
        { //开始处理数据
            // The bounds are checked before end() is called, so a response with the wrong length
            // leaves the channel running and the buffer untouched.
            if (channel.isSave_Custom_config_Pointer)
            {
                Custom_config target_config = channel.m_Custom_config;
                // Rejects three cases: a null buffer, a len larger than the payload received, and
                // a write past the end of the buffer (the sum is done in long so it cannot wrap).
                if (target_config.custom_config_data_src == null
                    || header.len > (uint)readData.Length
                    || (long)target_config.custom_config_data_offset + header.len > target_config.custom_config_data_src.Length)
                {
                    System.Diagnostics.Debug.WriteLine("读到的数据长度不正确：len:" + header.len + "---offset:" + header.offset);
                    return;
                }
            }
            channel.end();
            Custom_config custom_config = channel.m_Custom_config;
            if (channel.isSave_Custom_config_Pointer)
            {   //如果需要保存 则将 从ble读到的数据保存到定义好的指针地址
                // The payload goes to the channel's buffer at the current offset, so successive
                // packets fill it in order.
                SHBuffer.memcpy(custom_config.custom_config_data_src, (int)custom_config.custom_config_data_offset, readData, 0, (int)header.len);

            }

            ushort cmd = header.cmd;
            // The next position is offset plus len from the device's header; for example, offset
            // 41 and len 41 give 82.
            custom_config.custom_config_data_offset_address = header.len + header.offset;
            custom_config.custom_config_data_offset = header.len + header.offset;

            //查询profile  返回CMD=0 可是返回的偏移是0
            if (cmd == 0 && header.cmd_params == 4)
                custom_config.custom_config_data_offset = custom_config.custom_config_data_total_len;

            System.Diagnostics.Debug.WriteLine("offest:" + custom_config.custom_config_data_offset + "---len:" + custom_config.custom_config_data_total_len + "---header:" + header.len);
            // Complete: the channel leaves the list that matches the response cmd (calibration
            // cmds 311 and 313 use the custom list) and then runs its finish callback.
            if (custom_config.custom_config_data_offset >= custom_config.custom_config_data_total_len)
            {
                if (cmd == (int)CUSTOM_CMD_E.CUSTOM_RSP_OK_CMD)
                    channels_Custom.Remove(channel);
                if (cmd == (int)SHBootChannel.BOOT_CMD_E.BOOT_RSP_OK_CMD)
                    channels_Boot.Remove(channel);
                if (cmd == 311 || cmd == 313)
                    channels_Custom.Remove(channel);
                channel.runOnfinished();
                return;
            }

            //这个包文还不够则    checkout_next_packet
            custom_config.custom_config_data_len = custom_config.custom_config_data_total_len - custom_config.custom_config_data_offset;
            // The remaining byte count is stored back on the channel before runUnfinished, so the
            // next Generate_CustomDataCmd sends from the new offset.
            channel.m_Custom_config = custom_config;
            channel.runUnfinished();
        }

        //发配置
        public static void baseSendSHChannel(SHChannel channel)
        {
            // Boot packets use channels_Boot; both custom and none go through the custom path; any
            // other value sends nothing.
            if (channel.cmd_packet == (int)CMD_PACKET.CMD_PACKET_BOOT)
                baseBootChannel(channel);
            if (channel.cmd_packet == (int)CMD_PACKET.CMD_PACKET_CUSTOM)
                baseCustomChannel(channel);
            if (channel.cmd_packet == (int)CMD_PACKET.CMD_PACKET_NONE)
                baseCustomChannel(channel);
        }
        private static void baseBootChannel(SHChannel channel)
        {
            if (!channels_Boot.Contains(channel))
            {
                channels_Boot.Add(channel);
            }
            baseChannel(channel);
        }
        private static void baseCustomChannel(SHChannel channel)
        {
            // A channel with CMD 8 is sent but never registered, so response lookup cannot find it
            // by that entry; isSendCustom likewise lets cmd 8 through without a duplicate check.
            if (!channels_Custom.Contains(channel) && channel.CMD != 8)
            {
                channels_Custom.Add(channel);
            }
            baseChannel(channel);
        }
        public static void baseChannel(SHChannel channel)
        {
            // start() runs before the packet is built, so the channel is active before any
            // response can arrive.
            channel.start();
            Generate_CustomDataCmd(channel.m_Custom_config);
        }

        /// <summary>
        /// Builds one packet from the config's current offset and length; longer data is split by
        /// calls that come back through runUnfinished.
        /// </summary>
        public static void Generate_CustomDataCmd(Custom_config config)
        {
            if(XControllerUpdate.isUpdate ||HIDControllerTools.isUpdate)
            {
                MAX_ATT_MTU = 65;
            }
            else
            {
                MAX_ATT_MTU = 60;
            }
 
            // The frame is one byte shorter than the packet because Send_CustomCmdPacket adds a
            // lead byte; the payload is capped at frame size minus 2 minus the header. Example: 60
            // gives a 59-byte frame and 59 - 2 - 16 = 41 payload bytes.
            byte[] buf = new byte[MAX_ATT_MTU - 1];
            custom_header_t header = default(custom_header_t);
            if (config.custom_config_data_len > buf.Length - 2 - SHBuffer.getLength<custom_header_t>())
            {//分包的地方了（带后续包）
                config.custom_config_data_len = (uint)(buf.Length - 2 - SHBuffer.getLength<custom_header_t>());
            }
            header.cmd = config.cmd;
            header.cmd_params = config.cmd_params;
            header.len = config.custom_config_data_len;
            // The header offset comes from custom_config_data_offset_address, but the payload is
            // read from custom_config_data_offset.
            header.offset = config.custom_config_data_offset_address;
            header.total_len = config.custom_config_data_total_len;

            System.Diagnostics.Debug.WriteLine("header_ptr:cmd:" + header.cmd + "---cmd_params:" + header.cmd_params + "---len:" + header.len + "---total_len:" + header.total_len + "---offset:" + header.offset);
            byte[] tempHeader = SHBuffer.StructToBytes(header);
            SHBuffer.memcpy(buf, 0, tempHeader, 0, tempHeader.Length);


            // With no source buffer or a zero length, only the header is sent and the recorded
            // length is set to 0.
            if (config.custom_config_data_src != null && config.custom_config_data_len > 0)
            {
                SHBuffer.memcpy(buf, SHBuffer.getLength<custom_header_t>(), config.custom_config_data_src, (int)config.custom_config_data_offset, (int)config.custom_config_data_len);
            }
            else
            {
                config.custom_config_data_len = 0;
            }

            Send_CustomCmdPacket(buf, buf.Length);

        }

        /// <summary>
        /// Copies the frame into a packet one byte longer, after the cmd_packet lead byte.
        /// </summary>
        private static void Send_CustomCmdPacket(byte[] src, int len)
        {

            if(XControllerUpdate.isUpdate || HIDControllerTools.isUpdate)
            {
                MAX_ATT_MTU = 65;
            }
            else
            {
                MAX_ATT_MTU = 60;
            }
            byte[] buf = new byte[MAX_ATT_MTU];
            buf[0] = (byte)cmd_packet;
            // The frame here is MTU-1 bytes, so the cap keeps MTU-2 of them; the 2-byte reserve in
            // Generate_CustomDataCmd means only padding is cut.
            if (len > buf.Length - 2)
            {
                len = buf.Length - 2;
            }
            SHBuffer.memcpy(buf, 1, src, 0, len);


            WriteBleHidData(buf);



        }

        

        /// <summary>
        /// XControllerUpdate.isUpdate takes priority over HIDControllerTools.isUpdate; with neither
        /// set, XControllerTools sends the packet.
        /// </summary>
        private static void WriteBleHidData(byte[] src)
        {
            
                if (XControllerUpdate.isUpdate)
                {
                
                    XControllerUpdate.SendMessageToXController(src);
                    System.Diagnostics.Debug.WriteLine("HID发送升级数据");
                    return;
                }
                else if(HIDControllerTools.isUpdate)
                {
                    HIDControllerTools.SendMessageToXController(src);
                    System.Diagnostics.Debug.WriteLine("HID发送数据");
                    return;
                }
            
            
            XControllerTools.SendMessageToXController(src);
            System.Diagnostics.Debug.WriteLine("D4X发送数据");
        }
        //获得相同cmd的任务数
        private static int getEqually(int cmd)
        {
            // Counts the pending custom channels with this CMD; a CMD can appear more than once
            // because 3 and 8 skip the duplicate check.
            int count = 0;
            foreach (SHChannel channel in channels_Custom)
            {
                if (channel.CMD == cmd)
                {
                    count = count + 1;
                }
            }
            return count;
        }
        //查找制定cmd参数的任务

        private static SHChannel getCustomChannelsWithCMD(int cmd)
        {
            // Returns the first match in list order, or null; responses with duplicate CMDs
            // therefore go to the oldest pending channel.
            SHChannel channel = null;
            foreach (var i in channels_Custom)
            {
                if (i.CMD == cmd)
                {
                    channel = i;
                    break;
                }
            }
            return channel;
        }

        /// <summary>
        /// Matches by the channel's CMD enum and not by equality: 311 selects an UPDATE_CALIBRATION
        /// channel and 313 an UPDATE_CALIBRATION_END one.
        /// </summary>
        private static SHChannel getCalibrationChannelsWithCMD(int cmd)
        {
            SHChannel channel = null;
            foreach (var i in channels_Custom)
            {
                if ((i.CMD == (int)SH_CHANNEL_CMD.UPDATE_CALIBRATION && cmd == 311) || (i.CMD == (int)SH_CHANNEL_CMD.UPDATE_CALIBRATION_END && cmd == 313))
                {
                    channel = i;
                    break;
                }

            }
            return channel;
        }

        /// <summary>
        /// Same first-match lookup as the custom version, over channels_Boot.
        /// </summary>
        private static SHChannel getBootChannelsWithCMD(int cmd)
        {
            SHChannel channel = null;
            foreach (var i in channels_Boot)
            {
                if (i.CMD == cmd)
                {
                    channel = i;
                    break;
                }
            }
            return channel;

        }
        //当前发送的cmd是否重复发送
        public static bool isSendCustom(int cmd)
        {
            // 3.8：写入用户配置补偿，防止出错；另外用户按键查询的时候(cmd == 8)，直接允许不用判断
            if (3 != cmd && 8 != cmd && getCustomChannelsWithCMD(cmd) != null)
            {
                // A command already pending is refused so that two responses cannot go to one
                // channel.
                System.Diagnostics.Debug.WriteLine("管道有此指令不可重发 : " + cmd);
                return false;
            }

            //读写按键互斥
            if ((int)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG == cmd)
            {
                if (getCustomChannelsWithCMD((int)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG) != null)
                {
                    System.Diagnostics.Debug.WriteLine("当前有读起配置指令，不可以继续操作 : " + cmd);
                    return false;
                }


            }
            else if ((int)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG == cmd)
            {
                if (getCustomChannelsWithCMD((int)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG) != null)
                {
                    System.Diagnostics.Debug.WriteLine("当前有写入配置指令，不可以继续操作 : " + cmd);
                    return false;
                }

            }
            else
            {
                // Any other command waits while a config read or write is still pending.
                if (getCustomChannelsWithCMD((int)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG) != null)
                {
                    System.Diagnostics.Debug.WriteLine("当前有读起配置指令，不可以继续操作 : " + cmd);
                    return false;
                }
                if (getCustomChannelsWithCMD((int)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG) != null)
                {
                    System.Diagnostics.Debug.WriteLine("当前有写入配置指令，不可以继续操作 : " + cmd);
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries not yet visited; each channel is
        /// ended before it is removed.
        /// </summary>
        public static void removeAllchannels_Boot()
        {
            for (int i = channels_Boot.Count - 1; i >= 0; i--)
            {
                channels_Boot[i].end();
                channels_Boot.RemoveAt(i);
            }
        }
        /// <summary>
        /// Same backward teardown for the custom list.
        /// </summary>
        public static void removeAllchannels_Custom()
        {
            for (int i = channels_Custom.Count - 1; i >= 0; i--)
            {
                channels_Custom[i].end();
                channels_Custom.RemoveAt(i);
            }
        }
    }

}
