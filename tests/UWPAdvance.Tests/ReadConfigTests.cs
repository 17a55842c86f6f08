/*
 * Feeds a custom-config read channel a fake device reply split into 40-byte packets and checks
 * that the channel finishes only after the last packet. The test registers the channel through
 * baseSendSHChannel, then passes each packet to readBleHidData, which must gather the bytes into
 * m_Custom_config.custom_config_data_src, call onfinished once and remove the channel from
 * channels_Custom. Reply is also used by StartTests. Parallel runs are turned off for the whole
 * assembly because the test classes change shared static state.
 */
using System.Linq;
using UWPAdvance.Advances;
using UWPAdvance.HID;
using UWPAdvance.Tools;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UWPAdvance.Tests
{
    public class ReadConfigTests
    {
        // 一个回复包：custom_header_t (cmd=4 应答, cmd_params=读指令, len, total_len, offset) + 数据
        internal static byte[] Reply(int cmd, int cmdParams, byte[] src, int offset, int len, int total)
        {
            // The header holds the reply command, the command being answered, this packet's
            // length, the total length and this packet's offset in the whole config.
            var header = new SHHIDChannel.custom_header_t { cmd = (ushort)cmd, cmd_params = (ushort)cmdParams, len = (uint)len, total_len = (uint)total, offset = (uint)offset };
            byte[] head = SHBuffer.StructToBytes(header);
            // The header bytes are followed by src[offset .. offset + len); for example offset 40
            // and len 40 append bytes 40 to 79.
            return head.Concat(src.Skip(offset).Take(len)).ToArray();
        }

        [Fact]
        public void XboxWiredConfigReplyInPacketsFillsTheReadChannelAndEndsIt()
        {
            SHChannel channel = SHChannelEngineer.getXboxWiredReadConfigChannel();
            int finished = 0;
            channel.onfinished += c => { finished++; return true; };
            // The channel's packet is copied into the static cmd_packet before it is sent.
            SHHIDChannel.cmd_packet = channel.cmd_packet;
            SHHIDChannel.baseSendSHChannel(channel);
            // Once sent, the channel waits in channels_Custom until its reply is complete.
            Assert.Contains(channel, SHHIDChannel.channels_Custom);

            int total = (int)channel.m_Custom_config.custom_config_data_total_len;
            // i * 7 + 1, cut to a byte, gives a varying pattern, so a packet stored at the wrong
            // offset makes the comparison fail.
            byte[] config = Enumerable.Range(0, total).Select(i => (byte)(i * 7 + 1)).ToArray();
            // The last packet takes the remainder; a total of 100 would be sent as 40, 40 and 20
            // bytes.
            for (int offset = 0; offset < total; offset += 40)
            {
                // Checked before every packet, so an early finish on a partial reply fails the
                // test.
                Assert.Equal(0, finished);
                SHHIDChannel.readBleHidData(Reply(4, (int)SH_CHANNEL_CMD.READ_CUSTOM_CONFIG, config, offset, System.Math.Min(40, total - offset), total));
            }

            Assert.Equal(1, finished);
            Assert.Equal(config, channel.m_Custom_config.custom_config_data_src);
            Assert.DoesNotContain(channel, SHHIDChannel.channels_Custom);
        }
    }
}
