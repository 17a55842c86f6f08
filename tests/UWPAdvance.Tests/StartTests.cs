/*
 * Feeds the version channel a 4-byte APPLICATION_VERSION reply and checks that the channel
 * finishes and that RefreshGamepadVersion turns the reply into version 1.2 and beta 3. The two
 * statics are set back to 0 at the end so the parsed version does not carry into later tests.
 */
using UWPAdvance.Gamepad;
using UWPAdvance.HID;
using Xunit;

namespace UWPAdvance.Tests
{
    public class StartTests
    {
        [Fact]
        public void VersionReplyAfterConnectGivesTheGamepadVersionAndBeta()
        {
            // 连接后 read_Version：回复写入 firmwareFile_Version，readVersion -> RefreshGamepadVersion
            SHChannel channel = SHChannelEngineer.getVersionChannel();
            bool finished = false;
            channel.onfinished += c => { finished = true; return true; };
            SHHIDChannel.cmd_packet = channel.cmd_packet;
            SHHIDChannel.baseSendSHChannel(channel);

            // Per the asserts below, the bytes 120, 0 give version 1.2 and the bytes 3, 0 give
            // beta 3.
            byte[] reply = { 120, 0, 3, 0 };
            SHHIDChannel.readBleHidData(ReadConfigTests.Reply(4, (int)SH_CHANNEL_CMD.APPLICATION_VERSION, reply, 0, 4, 4));
            BasicAdvanceUI.RefreshGamepadVersion();

            Assert.True(finished);
            Assert.Equal(1.2f, BasicAdvanceUI.version);
            Assert.Equal(3f, BasicAdvanceUI.beta);
            BasicAdvanceUI.version = 0f;
            BasicAdvanceUI.beta = 0f;
        }
    }
}
