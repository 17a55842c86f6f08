/*
 * Checks the vibration settings as synced. Motor levels and per-motor min/max values are built by
 * UltimateWiredAdvanceUI, packed to bytes, read as an Xbox rumble record and turned back into
 * values. A disabled record, or one holding old percentage levels, reads as the default min/max. A
 * motor command is also held back while a config write channel is still in channels_Custom. Each
 * test restores the static state it changes.
 */
using System;
using UWPAdvance.Advances;
using UWPAdvance.Gamepad;
using UWPAdvance.HID;
using UWPAdvance.Tools;
using UWPAdvance.Vibration;
using Xunit;

namespace UWPAdvance.Tests
{
    public class VibrationTests
    {
        // 同步写入的档位经记录字节读回后不变（Xbox Wired / Ultimate Wired 1.2 以下）
        [Theory]
        [InlineData(0, 1, 2, 3)]
        [InlineData(5, 4, 3, 2)]
        public void LevelsSurviveSyncAndReadBack(int l, int r, int l2, int r2)
        {
            int[] saved = { S_Vibration.l_value, S_Vibration.r_value, S_Vibration.l2_value, S_Vibration.r2_value };
            try
            {
                (S_Vibration.l_value, S_Vibration.r_value, S_Vibration.l2_value, S_Vibration.r2_value) = (l, r, l2, r2);
                // The record built by getVibration is packed to bytes and read back with the Xbox
                // rumble layout.
                var record = SHBuffer.copy<XboxWiredAdvance.rumble_params_record_t_Xbox>(
                    SHBuffer.StructToBytes(UltimateWiredAdvanceUI.Instance.getVibration()), 0);
                // The four levels come back as floats, in the order l, r, l2, r2.
                Assert.Equal(new float[] { l, r, l2, r2 }, UltimateWiredAdvanceUI.getS_Vibration(record));
            }
            finally
            {
                (S_Vibration.l_value, S_Vibration.r_value, S_Vibration.l2_value, S_Vibration.r2_value) = (saved[0], saved[1], saved[2], saved[3]);
            }
        }

        [Fact]
        public void MinMaxSurviveSyncAndReadBack()
        {
            int[] saved = { S_Vibration_new.l_value_min, S_Vibration_new.l_value_max, S_Vibration_new.r_value_min, S_Vibration_new.r_value_max,
                            S_Vibration_new.l2_value_min, S_Vibration_new.l2_value_max, S_Vibration_new.r2_value_min, S_Vibration_new.r2_value_max };
            try
            {
                (S_Vibration_new.l_value_min, S_Vibration_new.l_value_max, S_Vibration_new.r_value_min, S_Vibration_new.r_value_max) = (10, 90, 0, 50);
                (S_Vibration_new.l2_value_min, S_Vibration_new.l2_value_max, S_Vibration_new.r2_value_min, S_Vibration_new.r2_value_max) = (8, 100, 33, 34);
                var record = SHBuffer.copy<XboxWiredAdvance.rumble_params_record_t_Xbox>(
                    SHBuffer.StructToBytes(UltimateWiredAdvanceUI.Instance.getVibration_new()), 0);
                // Expected order: min then max for l, r, l2 and r2; 33 and 34 check that
                // near-equal values are kept apart.
                Assert.Equal(new float[] { 10, 90, 0, 50, 8, 100, 33, 34 }, UltimateWiredAdvanceUI.getS_Vibration_new(record));
            }
            finally
            {
                (S_Vibration_new.l_value_min, S_Vibration_new.l_value_max, S_Vibration_new.r_value_min, S_Vibration_new.r_value_max) = (saved[0], saved[1], saved[2], saved[3]);
                (S_Vibration_new.l2_value_min, S_Vibration_new.l2_value_max, S_Vibration_new.r2_value_min, S_Vibration_new.r2_value_max) = (saved[4], saved[5], saved[6], saved[7]);
            }
        }

        // 未启用的记录、或旧固件写下的百分比档位（<= 1），在 1.2 固件上读作默认最小/最大值
        [Theory]
        [InlineData(false, 3000f)]
        [InlineData(true, 1.0f)]
        public void MinMaxFallBackToDefaultsForDisabledOrOldRecords(bool enabled, float range)
        {
            var record = SHBuffer.malloc<XboxWiredAdvance.rumble_params_record_t_Xbox>();
            record.flag = enabled ? (uint)BasicAdvanceUI.flag_enable : 0;
            record.range = new[] { range, range, range, range };
            // Defaults: 25 to 100 for l and r, and 8 to 100 for l2 and r2.
            Assert.Equal(new float[] { 25, 100, 25, 100, 8, 100, 8, 100 }, UltimateWiredAdvanceUI.getS_Vibration_new(record));
        }

        // 读写配置进行中不发送马达指令
        [Fact]
        public void SetVibrationIsHeldWhileAConfigWriteIsPending()
        {
            byte[] saved = SHChannelEngineer.vibrationData_Xbox;
            // A zeroed buffer, so any write by setVibration_Xbox would show up.
            SHChannelEngineer.vibrationData_Xbox = new byte[6];
            var writing = new SHChannel { CMD = (byte)SH_CHANNEL_CMD.WRITE_CUSTOM_CONFIG };
            // A WRITE_CUSTOM_CONFIG channel in channels_Custom is what marks a config write as
            // pending.
            SHHIDChannel.channels_Custom.Add(writing);
            try
            {
                // A request with every bit set would change the buffer if it were sent, so an
                // unchanged zero buffer shows it was held back.
                SHCustomChannel.setVibration_Xbox(0xffffffff);
                Assert.Equal(new byte[6], SHChannelEngineer.vibrationData_Xbox);
            }
            finally
            {
                // Removed in finally, so later tests do not see a write pending.
                SHHIDChannel.channels_Custom.Remove(writing);
                SHChannelEngineer.vibrationData_Xbox = saved;
            }
        }
    }
}
