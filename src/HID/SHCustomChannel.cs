/*
 * Sends device commands over a shared HID channel and handles their replies. Each public method
 * gets a prepared SHChannel from SHChannelEngineer, sets its outTimer and overtimeTotal, and
 * attaches three callbacks: finished, unfinished and overtime. It then copies the channel's
 * cmd_packet into the static SHHIDChannel.cmd_packet and calls baseSendSHChannel. Finished
 * callbacks either copy the received config bytes into a singleton record and post a notification,
 * or chain a write into the save command. The shared flag Tools.Const.is_sync is cleared by the
 * Jieji read and write and set back to 1 by the save and Jieji callbacks; sendSYNC sends nothing
 * while it is 0.
 */
namespace UWPAdvance.HID
{
    public static class SHCustomChannel
    {
        /// <summary>
        /// Finished callback for the XboxWired config read. It deserializes the bytes collected in
        /// channel.m_Custom_config.custom_config_data_src, starting at offset 0, into a
        /// custom_XboxWiredAdvance and replaces record_xboxwired. The copy happens before the
        /// notice is posted, so listeners handling Notification_Read_CustomConfig_Onfinished
        /// already see the new record.
        /// </summary>
        static bool Channel_onfinished(SHChannel channel)
        {
            //拷贝自定义配置
            Advances.XboxWiredAdvance.Instance.record_xboxwired = Tools.SHBuffer.copy<Advances.XboxWiredAdvance.custom_XboxWiredAdvance>(channel.m_Custom_config.custom_config_data_src, 0);

            //发送读取完成通知
            UWPAdvance.Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_Read_CustomConfig_Onfinished, channel);
            return true;
        }
        //未发送完成回调
        static bool Channel_unfinished(SHChannel channel)
        {
            // The unfinished and overtime callbacks only log, so record_xboxwired keeps whatever
            // it held before and no notification is posted.
            System.Diagnostics.Debug.WriteLine("Channel_unfinished");
            return true;
        }
        //超时回调
        static bool Channel_overtime(SHChannel channel)
        {
            System.Diagnostics.Debug.WriteLine("Channel_overtime");
            return true;
        }
        /// <summary>
        /// 读取XBoxWired自定义配置
        /// </summary>
        public static void read_XboxWiredCustomConfig()
        {
            // When isSendCustom rejects the READ_CUSTOM_CONFIG code, nothing is sent and none of
            // the three callbacks is attached.
            if (!HID.SHHIDChannel.isSendCustom((int)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG))
            {
                return;
            }
            SHChannel channel = SHChannelEngineer.getXboxWiredReadConfigChannel();
            // This read sets both outTimer (3) and overtimeTotal (4), while the XboxWired write
            // and the save set only outTimer and leave overtimeTotal as the channel from
            // SHChannelEngineer has it.
            channel.outTimer = 3;
            channel.overtimeTotal = 4;
            channel.onfinished += Channel_onfinished;
            channel.unfinished += Channel_unfinished;
            channel.overtime += Channel_overtime;
            // The static cmd_packet is assigned before baseSendSHChannel is called; every send
            // method here keeps this order.
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }
        /// <summary>
        /// 写入XBOX wired配置
        /// </summary>
        static bool WriteConfig_onfinished(SHChannel channel)
        {
            // A completed XboxWired write is followed by the save command, so the written config
            // gets stored; the UltimateWired and Jieji write callbacks chain the same way.
            System.Diagnostics.Debug.WriteLine("发送存储指令");
            write_SaveCustomConfig();
            return true;
        }
        /// <summary>
        /// If the write does not finish or times out, nothing happens: no save is sent and no
        /// notice is posted.
        /// </summary>
        static bool WriteConfig_unfinished(SHChannel channel)
        {
            return true;
        }
        static bool WriteConfig_overtime(SHChannel channel)
        {
            return true;
        }
        public static void write_CustomConfig_XboxWired()
        {
            // This is guarded by the WRITE_CUSTOM_CONFIG code; a rejected code means the write and
            // its chained save never happen.
            if (!HID.SHHIDChannel.isSendCustom((int)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG))
            {
                return;
            }
            SHChannel channel = SHChannelEngineer.getXboxWiredWriteConfigChannel();
            channel.outTimer = 2;
            channel.onfinished += WriteConfig_onfinished;
            channel.unfinished += WriteConfig_unfinished;
            channel.overtime += WriteConfig_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }
        /// <summary>
        /// 保存自定义配置文件
        /// </summary>
        static bool WriteSave_onfinished(SHChannel channel)
        {
            // A finished save sets is_sync back to 1 so sendSYNC can send again, then posts the
            // save-finished notice with the channel.
            Tools.Const.is_sync = 1;
            UWPAdvance.Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_Write_SaveCustomConfig_Onfinished, channel);
            return true;
        }
        /// <summary>
        /// Unlike the save's overtime callback, the unfinished callback leaves is_sync as it is.
        /// </summary>
        static bool WriteSave_unfinished(SHChannel channel)
        {

            return true;
        }
        static bool WriteSave_overtime(SHChannel channel)
        {
            // A save timeout also sets is_sync to 1, so a missing reply does not keep sendSYNC
            // blocked.
            Tools.Const.is_sync = 1;
            return true;
        }
        /// <summary>
        /// This method is private and is reached only from the three write-finished callbacks. If
        /// isSendCustom rejects SAVE_GAMEPAD_CONFIG, none of the WriteSave callbacks is attached,
        /// so this path does not reset is_sync.
        /// </summary>
        static void write_SaveCustomConfig()
        {
            if (!HID.SHHIDChannel.isSendCustom((int)SH_CHANNEL_CMD.SAVE_GAMEPAD_CONFIG))
            {
                return;
            }
            SHChannel channel = SHChannelEngineer.getSaveCustomConfigChannel();
            channel.outTimer = 2;
            channel.onfinished += WriteSave_onfinished;
            channel.unfinished += WriteSave_unfinished;
            channel.overtime += WriteSave_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }
        //执行发送ReportID-完成
        static bool enableReport_onfinished(SHChannel channel)
        {
            // Posts Notification_EnableReport with the channel. This callback is attached only
            // when the report is being disabled with 0; see enableReportID.
            System.Diagnostics.Debug.WriteLine("执行发送ReportID完成");
            UWPAdvance.Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_EnableReport, channel);
            return true;
        }
        //执行发送ReportID-未完成
        static bool enableReport_unfinished(SHChannel channel)
        {
            System.Diagnostics.Debug.WriteLine("执行发送ReportID失败");
            return true;
        }
        //执行发送ReportID-超时
        static bool enableReport_overtime(SHChannel channel)
        {
            System.Diagnostics.Debug.WriteLine("执行发送ReportID超时");
            return true;
        }
        //执行发送ReportID
        public static void enableReportID(byte isEnable)
        {
            // The command is sent only when isSendCustom accepts the SET_REPORT_EN code.
            if (!HID.SHHIDChannel.isSendCustom((int)SH_CHANNEL_CMD.SET_REPORT_EN))
            {
                return;
            }
            System.Diagnostics.Debug.WriteLine("执行发送ReportID");
            SHChannel channel = SHChannelEngineer.setReportEnableChannel(isEnable);
            channel.outTimer = 2;
            channel.overtimeTotal = 4;
            // The finished handler is added only when isEnable is 0, so only that value produces
            // the EnableReport notice. For example, isEnable 1 sends the command with only the
            // failure and timeout logs attached.
            if (isEnable == 0)
            {
                channel.onfinished += enableReport_onfinished;
            }
            channel.unfinished += enableReport_unfinished;
            channel.overtime += enableReport_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }
        //设置马达
        static bool Vibration_onfinished(SHChannel channel)
        {
            return true;
        }
        static bool Vibration_unfinished(SHChannel channel)
        {
            return true;
        }
        static bool Vibration_overtime(SHChannel channel)
        {
            // Unlike the finished and unfinished vibration callbacks, which return true, this one
            // returns false.
            return false;
        }
        public static void setVibration_Xbox(uint data)
        {
            if (!HID.SHHIDChannel.isSendCustom((int)SH_CHANNEL_CMD.SET_GAMEPAD_VIBRATION))
            {
                return;
            }
            // vibrationData_Xbox is a shared static buffer filled in place before the channel is
            // requested. Bytes 0 and 1 are fixed constants, and bytes 2 to 5 carry data least
            // significant byte first. For example, data 0x11223344 writes 0x44, 0x33, 0x22, 0x11
            // into bytes 2 to 5.
            SHChannelEngineer.vibrationData_Xbox[0] = 0xe8;
            SHChannelEngineer.vibrationData_Xbox[1] = 0x03;
            SHChannelEngineer.vibrationData_Xbox[2] = (byte)(data & 0xff);
            SHChannelEngineer.vibrationData_Xbox[3] = (byte)((data >> 8) & 0xff);
            SHChannelEngineer.vibrationData_Xbox[4] = (byte)((data >> 16) & 0xff);
            SHChannelEngineer.vibrationData_Xbox[5] = (byte)((data >> 24) & 0xff);
            SHChannel channel = SHChannelEngineer.getXboxWiredSetVibration();
            channel.outTimer = 2;
            channel.onfinished += Vibration_onfinished;
            channel.unfinished += Vibration_unfinished;
            channel.overtime += Vibration_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }
        /// <summary>
        /// All three boot callbacks return true and do nothing else.
        /// </summary>
        static bool EnterBootChannel_onfinished(SHChannel channel)
        {
            return true;
        }
        static bool EnterBootChannel_unfinished(SHChannel channel)
        {
            return true;
        }
        static bool EnterBootChannel_overtime(SHChannel channel)
        {
            return true;
        }
        public static void Enter_Boot()
        {
            // Enter_Boot has no isSendCustom guard and sets both timer values to 0;
            // readProfileFlag, readcurindex and sendSYNC use the same zeros.
            SHChannel channel = SHChannelEngineer.getEnterBootChannel();
            channel.outTimer = 0;
            channel.overtimeTotal = 0;
            channel.onfinished += EnterBootChannel_onfinished;
            channel.unfinished += EnterBootChannel_unfinished;
            channel.overtime += EnterBootChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }

        static bool VersionChannel_onfinished(SHChannel channel)
        {
            // The version notice is posted with null instead of the channel, so listeners get no
            // reply object from the notice itself.
            UWPAdvance.Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_ReadVersion, null);
            return true;
        }
        static bool VersionChannel_unfinished(SHChannel channel)
        {
            return true;
        }
        static bool VersionChannel_overtime(SHChannel channel)
        {
            return true;
        }
        public static void read_Version()
        {
            SHChannel channel = SHChannelEngineer.getVersionChannel();
            channel.outTimer = 2;
            // An overtimeTotal of 999 is the largest value any method in this class sets.
            channel.overtimeTotal = 999;
            channel.onfinished += VersionChannel_onfinished;
            channel.unfinished += VersionChannel_unfinished;
            channel.overtime += VersionChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);

        }
        static bool ProfileFlagChannel_onfinished(SHChannel channel)
        {
            // The profile flag notice carries the channel so listeners can read the reply; failure
            // and timeout are ignored.
            UWPAdvance.Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_ReadProfileFlag, channel);
            return true;
        }
        static bool ProfileFlagChannel_unfinished(SHChannel channel)
        {
            return true;
        }
        static bool ProfileFlagChannel_overtime(SHChannel channel)
        {
            return true;
        }
        public static void readProfileFlag()
        {
            SHChannel channel = SHChannelEngineer.getXboxProfileFlagChannel();
            channel.outTimer = 0;
            channel.overtimeTotal = 0;
            channel.onfinished += ProfileFlagChannel_onfinished;
            channel.unfinished += ProfileFlagChannel_unfinished;
            channel.overtime += ProfileFlagChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }

        /// <summary>
        /// All three SYNC callbacks return false and have no other effect.
        /// </summary>
        static bool SYNCChannel_onfinished(SHChannel channel)
        {
            return false;
        }
        static bool SYNCChannel_unfinished(SHChannel channel)
        {
            return false;
        }
        static bool SYNCChannel_overtime(SHChannel channel)
        {
            return false;
        }
        public static void sendSYNC()
        {
            // While is_sync is 0, no SYNC is sent. The Jieji read and write clear the flag and
            // their callbacks or the save callbacks set it back, so SYNC packets are held back
            // during those transfers.
            if (UWPAdvance.Tools.Const.is_sync == 0)
            {
                return;
            }
            SHChannel channel = SHChannelEngineer.getSYNCChannel();
            channel.outTimer = 0;
            channel.overtimeTotal = 0;
            channel.onfinished += SYNCChannel_onfinished;
            channel.unfinished += SYNCChannel_unfinished;
            channel.overtime += SYNCChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }
        static bool UltimateWiredChannel_onfinished(SHChannel channel)
        {
            // Finished callback for the UltimateWired read. It copies the received bytes from
            // offset 0 into an ultimate_wired_adapter_info_record_t and replaces
            // ultimatewired_record before any cleanup or notice.
            System.Diagnostics.Debug.WriteLine("read_UltimateWiredCustomConfig发送完成");
            Advances.UltimateWiredAdvance.Instance.ultimatewired_record = Tools.SHBuffer.copy<Advances.UltimateWiredAdvance.ultimate_wired_adapter_info_record_t>(channel.m_Custom_config.custom_config_data_src, 0);
            // In each of the three records, NaN entries in rumble.range are replaced with 1.0f.
            // For example, a range of {NaN, 0.5} becomes {1.0, 0.5}. Any other value, infinity
            // included, is kept as received.
            for (int i = 0; i < Advances.UltimateWiredAdvance.Instance.ultimatewired_record.record1.rumble.range.Length; i++)
            {
                if (float.IsNaN(Advances.UltimateWiredAdvance.Instance.ultimatewired_record.record1.rumble.range[i])){
                    Advances.UltimateWiredAdvance.Instance.ultimatewired_record.record1.rumble.range[i] = 1.0f;
                }
            }
            for (int i = 0; i < Advances.UltimateWiredAdvance.Instance.ultimatewired_record.record2.rumble.range.Length; i++)
            {
                if (float.IsNaN(Advances.UltimateWiredAdvance.Instance.ultimatewired_record.record2.rumble.range[i]))
                {
                    Advances.UltimateWiredAdvance.Instance.ultimatewired_record.record2.rumble.range[i] = 1.0f;
                }
            }
            for (int i = 0; i < Advances.UltimateWiredAdvance.Instance.ultimatewired_record.record3.rumble.range.Length; i++)
            {
                if (float.IsNaN(Advances.UltimateWiredAdvance.Instance.ultimatewired_record.record3.rumble.range[i]))
                {
                    Advances.UltimateWiredAdvance.Instance.ultimatewired_record.record3.rumble.range[i] = 1.0f;
                }
            }

            // All three slot-loaded flags become true only after the copy and the NaN cleanup. The
            // notice posted afterwards uses the same name as the XboxWired read.
            Advances.UltimateWiredAdvance.Instance.isLoad_SLOT_1_Done_UltimateWired = true;
            Advances.UltimateWiredAdvance.Instance.isLoad_SLOT_2_Done_UltimateWired = true;
            Advances.UltimateWiredAdvance.Instance.isLoad_SLOT_3_Done_UltimateWired = true;
            UWPAdvance.Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_Read_CustomConfig_Onfinished, channel);
            return true;
        }
        //未发送完成回调
        static bool UltimateWiredChannel_unfinished(SHChannel channel)
        {
            // On failure or timeout the record and the slot flags stay as they were; these
            // callbacks only log.
            System.Diagnostics.Debug.WriteLine("read_UltimateWiredCustomConfig未发送完成");
            return true;
        }
        //超时回调
        static bool UltimateWiredChannel_overtime(SHChannel channel)
        {
            System.Diagnostics.Debug.WriteLine("read_UltimateWiredCustomConfig超时");
            return true;
        }
        /// <summary>
        /// 读取UltimateWired自定义配置
        /// </summary>
        public static void read_UltimateWiredCustomConfig()
        {
            // The UltimateWired read has no isSendCustom guard; outTimer is 3 and overtimeTotal is
            // 2.
            SHChannel channel = SHChannelEngineer.getUltimateWiredChannel();
            channel.outTimer = 3;
            channel.overtimeTotal = 2;
            // This only logs a struct length and has no effect on the channel or the send.
            System.Diagnostics.Debug.WriteLine("结构体长度:" + Tools.SHBuffer.getLength<Advances.UltimateWiredAdvance.ultimate_wired_new_user_custom_info_record_t>());
            channel.onfinished += UltimateWiredChannel_onfinished;
            channel.unfinished += UltimateWiredChannel_unfinished;
            channel.overtime += UltimateWiredChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }


        /// <summary>
        /// 写入XBOX_UltimateWired配置
        /// </summary>
        static bool WriteUltimateWiredChannel_onfinished(SHChannel channel)
        {
            // A finished UltimateWired write chains the save command, the same as the XboxWired
            // write.
            System.Diagnostics.Debug.WriteLine("发送存储指令");
            write_SaveCustomConfig();
            return true;
        }
        static bool WriteUltimateWiredChannel_unfinished(SHChannel channel)
        {
            return true;
        }
        static bool WriteUltimateWiredChannel_overtime(SHChannel channel)
        {
            return true;
        }
        public static void write_CustomConfig_UltimateWired()
        {
            // There is no isSendCustom guard here; overtimeTotal is set to 0 explicitly.
            SHChannel channel = SHChannelEngineer.getUltimateWiredwriteChannel();
            channel.outTimer = 2;
            channel.overtimeTotal = 0;
            channel.onfinished += WriteUltimateWiredChannel_onfinished;
            channel.unfinished += WriteUltimateWiredChannel_unfinished;
            channel.overtime += WriteUltimateWiredChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }
        /// <summary>
        /// Posts Notification_ReadCurindex with the channel so listeners can read the current index
        /// from the reply; failure and timeout are ignored.
        /// </summary>
        static bool CurindexChannel_onfinished(SHChannel channel)
        {
            //发送状态获取完成通知
            UWPAdvance.Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_ReadCurindex, channel);
            return true;
        }
        static bool CurindexChannel_unfinished(SHChannel channel)
        {

            return true;
        }
        static bool CurindexChannel_overtime(SHChannel channel)
        {
            return true;
        }
        public static void readcurindex()
        {
            SHChannel channel = SHChannelEngineer.getUltimateCurindexChannel();
            channel.outTimer = 0;
            channel.overtimeTotal = 0;
            channel.onfinished += CurindexChannel_onfinished;
            channel.unfinished += CurindexChannel_unfinished;
            channel.overtime += CurindexChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }
        static bool JiejiChannel_onfinished(SHChannel channel)
        {



            // This logs the previous Jieji record, copies the new one from offset 0 of the
            // received bytes, and then logs its flag, bFunctionEnable, each map_key.key entry and
            // joy_feature.feature.
            System.Diagnostics.Debug.WriteLine("read_JiejiCustomConfig发送完成");
            System.Diagnostics.Debug.WriteLine(Advances.JiejiAdvance.Instance.record_Jieji);
            Advances.JiejiAdvance.Instance.record_Jieji = Tools.SHBuffer.copy<Advances.JiejiAdvance.user_custom_info_record_t>(channel.m_Custom_config.custom_config_data_src, 0);
            System.Diagnostics.Debug.WriteLine(Advances.JiejiAdvance.Instance.record_Jieji.flag);
            System.Diagnostics.Debug.WriteLine(Advances.JiejiAdvance.Instance.record_Jieji.bFunctionEnable);
            for (int i = 0; i < Advances.JiejiAdvance.Instance.record_Jieji.map_key.key.Length; i++)
            {
                System.Diagnostics.Debug.WriteLine("按键:" + i + ":" + Advances.JiejiAdvance.Instance.record_Jieji.map_key.key[i]);
            }
            System.Diagnostics.Debug.WriteLine("摇杆:" + Advances.JiejiAdvance.Instance.record_Jieji.joy_feature.feature);
            // is_sync is reset only here and in the overtime callback. An unfinished read leaves
            // it at 0, so sendSYNC stays blocked until another path sets it.
            Tools.Const.is_sync = 1;
            UWPAdvance.Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_Read_CustomConfig_Onfinished, channel);
            return true;
        }
        static bool JiejiChannel_unfinished(SHChannel channel)
        {
            System.Diagnostics.Debug.WriteLine("read_JiejiCustomConfig未发送完成");
            return true;
        }
        static bool JiejiChannel_overtime(SHChannel channel)
        {
            System.Diagnostics.Debug.WriteLine("read_JiejiCustomConfig超时");
            // A read timeout reopens sync without touching record_Jieji or posting a notice.
            Tools.Const.is_sync = 1;
            return true;
        }
        /// <summary>
        /// 读取街机自定义配置
        /// </summary>
        public static void read_JiejiCustomConfig()
        {
            // is_sync is cleared before the channel is built, so SYNC is held back for the whole
            // read. An outTimer of 300 is the largest outTimer set in this class.
            Tools.Const.is_sync = 0;
            SHChannel channel = SHChannelEngineer.getJiejiChannel();
            channel.outTimer = 300;
            channel.overtimeTotal = 0;
            channel.onfinished += JiejiChannel_onfinished;
            channel.unfinished += JiejiChannel_unfinished;
            channel.overtime += JiejiChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }


        /// <summary>
        /// 写入街机配置
        /// </summary>
        static bool WriteJiejiChannel_onfinished(SHChannel channel)
        {
            // This chains the save. is_sync stays 0 from the write until the save's finished or
            // overtime callback sets it to 1.
            System.Diagnostics.Debug.WriteLine("发送存储指令");
            write_SaveCustomConfig();
            return true;
        }
        /// <summary>
        /// An unfinished Jieji write leaves is_sync at 0 and sends no save.
        /// </summary>
        static bool WriteJiejiChannel_unfinished(SHChannel channel)
        {
            return true;
        }
        static bool WriteJiejiChannel_overtime(SHChannel channel)
        {
            // A write timeout sets is_sync to 1 without sending the save.
            Tools.Const.is_sync = 1;
            return true;
        }
        public static void write_CustomConfig_Jieji()
        {
            // Clearing is_sync first holds back SYNC for the write and the save that follows it.
            Tools.Const.is_sync = 0;
            System.Diagnostics.Debug.WriteLine("写入街机配置");
            SHChannel channel = SHChannelEngineer.getJiejiwriteChannel();
            channel.outTimer = 300;
            channel.overtimeTotal = 0;
            channel.onfinished += WriteJiejiChannel_onfinished;
            channel.unfinished += WriteJiejiChannel_unfinished;
            channel.overtime += WriteJiejiChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }


        static bool ReadVersionJiejiChannel_onfinished(SHChannel channel)
        {
            // The Jieji version reply is only logged; unlike read_Version, no notice is posted.
            System.Diagnostics.Debug.WriteLine("获取街机版本成功");

            return true;
        }
        static bool ReadVersionJiejiChannel_unfinished(SHChannel channel)
        { return true; }
        static bool ReadVersionJiejiChannel_overtime(SHChannel channel)
        { return true; }
        public static void read_Version_Jieji()
        {
            System.Diagnostics.Debug.WriteLine("获取街机版本");
            SHChannel channel = SHChannelEngineer.getJiejiVersion();
            // outTimer 10 and overtimeTotal 5 for the Jieji version read.
            channel.outTimer = 10;
            channel.overtimeTotal = 5;
            channel.onfinished += ReadVersionJiejiChannel_onfinished;
            channel.unfinished += ReadVersionJiejiChannel_unfinished;
            channel.overtime += ReadVersionJiejiChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }


        static bool SendUpdateJiejiChannel_onfinished(SHChannel channel)
        {
            // Only logs; failure and timeout are silent and post nothing.
            System.Diagnostics.Debug.WriteLine("发送升级模式命令成功");

            return true;
        }
        static bool SendUpdateJiejiChannel_unfinished(SHChannel channel)
        { return true; }
        static bool SendUpdateJiejiChannel_overtime(SHChannel channel)
        { return true; }
        public static void Send_Update_Jieji()
        {
            System.Diagnostics.Debug.WriteLine("发送升级模式命令");
            // There is no isSendCustom guard; outTimer is 10 and overtimeTotal is 2.
            SHChannel channel = SHChannelEngineer.getJiejiUpdate();
            channel.outTimer = 10;
            channel.overtimeTotal = 2;
            channel.onfinished += SendUpdateJiejiChannel_onfinished;
            channel.unfinished += SendUpdateJiejiChannel_unfinished;
            channel.overtime += SendUpdateJiejiChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }


        /// <summary>
        /// Posts Notification_StartCalibration with the channel once the start command finishes;
        /// failure and timeout post nothing.
        /// </summary>
        static bool CalibrationstartChannel_onfinished(SHChannel channel)
        {
            System.Diagnostics.Debug.WriteLine("发送校准命令成功");
            Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_StartCalibration, channel);
            return true;
        }
        static bool CalibrationstartChannel_unfinished(SHChannel channel)
        { return true; }
        static bool CalibrationstartChannel_overtime(SHChannel channel) { return true; }
        public static void Calibrationstart()
        {
            System.Diagnostics.Debug.WriteLine("发送校准命令");
            // outTimer 10 and overtimeTotal 2, with no isSendCustom guard.
            SHChannel channel = SHChannelEngineer.getCalibrationstart();
            channel.outTimer = 10;
            channel.overtimeTotal = 2;
            channel.onfinished += CalibrationstartChannel_onfinished;
            channel.unfinished += CalibrationstartChannel_unfinished;
            channel.overtime += CalibrationstartChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }


        /// <summary>
        /// Posts Notification_EndCalibration with the channel once the end command finishes.
        /// </summary>
        static bool CalibrationendChannel_onfinished(SHChannel channel)
        {
            System.Diagnostics.Debug.WriteLine("发送结束校准命令成功");
            Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_EndCalibration, channel);
            return true;
        }
        static bool CalibrationendChannel_unfinished(SHChannel channel)
        { return true; }
        static bool CalibrationendChannel_overtime(SHChannel channel)
        { return true; }
        public static void Calibrationend()
        {
            System.Diagnostics.Debug.WriteLine("发送结束校准命令");
            SHChannel channel = SHChannelEngineer.getCalibrationend();
            // The end command uses outTimer 100, against 10 for Calibrationstart, with the same
            // overtimeTotal of 2.
            channel.outTimer = 100;
            channel.overtimeTotal = 2;
            channel.onfinished += CalibrationendChannel_onfinished;
            channel.unfinished += CalibrationendChannel_unfinished;
            channel.overtime += CalibrationendChannel_overtime;
            HID.SHHIDChannel.cmd_packet = channel.cmd_packet;
            HID.SHHIDChannel.baseSendSHChannel(channel);
        }
    }
}
