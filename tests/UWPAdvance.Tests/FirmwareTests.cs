/*
 * Checks the update flow against a local firmware server and against the boot and BLE channels.
 * Covered are the version check's request and reply parsing, tolerance of a non-JSON reply, the
 * BLE APP ID derived from the serial, and which firmware block is written and how it is paced.
 * These paths use static state, so each test saves it and restores it in finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UWPAdvance.Gamepad;
using UWPAdvance.HID;
using UWPAdvance.Ohter;
using UWPAdvance.Tools;
using Xunit;

namespace UWPAdvance.Tests
{
    public class FirmwareTests
    {
        /// <summary>
        /// With 105 the controller reads as 1.05, below the server's 1.1, so one newer firmware is
        /// expected. With 110 it reads as 1.1 with the same beta "0", so the list is empty.
        /// </summary>
        [Theory]
        [InlineData(105, true)]   // 控制器 1.05，服务器有 1.1
        [InlineData(110, false)]  // 已是最新
        public void VersionCheckPostsTheReadVersionAndParsesNewerFirmware(byte versionLow, bool expectNew)
        {
            // Lets the OS pick a free loopback port, then releases it so the firmware server can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Global settings that the test overwrites; finally puts them back.
            string address = Const.loadVersionAddress;
            uint pid = PIDVID.current_PID;
            byte[] fileVersion = SHChannelEngineer.firmwareFile_Version;
            float version = BasicAdvanceUI.version, beta = BasicAdvanceUI.beta;
            using (var server = new UpdateServer.FirmwareServer(port))
            {
                try
                {
                    // The server assigns id, fileSize, md5 and fileURL when the entry is added.
                    server.add(new UpdateServer.Firmware { type = 36, version = 1.1f, readme = "修复", readme_en = "Fixes", fileName = "xw_1.10.bin" }, new byte[] { 1, 2, 3 });
                    Const.loadVersionAddress = server.address;
                    PIDVID.current_PID = PIDVID.xboxWired_PID;
                    // The low byte becomes the version over 100; for example, 105 gives 1.05, as
                    // the version assertion below expects.
                    SHChannelEngineer.firmwareFile_Version = new byte[] { versionLow, 0, 0, 0 };

                    // readVersion -> RefreshGamepadVersion -> loadNewVersion
                    BasicAdvanceUI.RefreshGamepadVersion();
                    // The reply arrives on another thread, so the loop below polls the server for
                    // up to 100 × 100 ms.
                    new HttpTools(Const.loadVersionAddress).loadNewFirmwareVersion(BasicAdvanceUI.version, BasicAdvanceUI.beta);
                    for (int i = 0; i < 100 && server.lastQuery == null; i++)
                        Thread.Sleep(100);

                    var sent = server.lastQuery;
                    Assert.NotNull(sent);
                    Assert.Equal("36", sent["type"]);
                    Assert.Equal((versionLow / 100f).ToString(), sent["version"]);
                    Assert.Equal("1", sent["isLoadBeta"]);

                    // loadNewVersion 的解析：Post + JsonToObject，msgState 1 且列表非空才提示
                    var param = sent.AllKeys.ToDictionary(k => k, k => sent[k]);
                    FirmwareMessage message = HttpTools.JsonToObject<FirmwareMessage>(new HttpTools(Const.loadVersionAddress).Post("firmware/loadNewVersion", param));
                    Assert.Equal(1, message.msgState);
                    Assert.Equal(expectNew, message.list.Count >= 1);
                    if (expectNew)
                    {
                        Assert.Equal(1.1f, message.list[0].version);
                        Assert.Equal("Fixes", message.list[0].readme_en);
                        // fileURL is the server address plus /files/ plus the escaped file name.
                        Assert.Equal(server.address + "/files/xw_1.10.bin", message.list[0].fileURL);
                    }
                }
                finally
                {
                    Const.loadVersionAddress = address;
                    PIDVID.current_PID = pid;
                    SHChannelEngineer.firmwareFile_Version = fileVersion;
                    BasicAdvanceUI.version = version;
                    BasicAdvanceUI.beta = beta;
                }
            }
        }

        [Fact]
        public void VersionCheckIgnoresAReplyThatIsNotJson()
        {
            // Second case: the app's own request path is reached through a base address ending in
            // /files, and the server answers with an HTML body.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (var server = new UpdateServer.FirmwareServer(port))
            {
                // 服务器出错页之类的非 JSON 应答：loadNewVersion 在自己的线程上跑，不能抛出
                server.add(new UpdateServer.Firmware { fileName = "firmware/loadNewVersion" }, System.Text.Encoding.UTF8.GetBytes("<html>502</html>"));
                var param = new Dictionary<string, string> { ["type"] = "36", ["version"] = "1", ["beta"] = "0", ["isLoadBeta"] = "1" };
                // With base address/files, posting firmware/loadNewVersion requests
                // /files/firmware/loadNewVersion, which returns the HTML bytes registered above.
                // The test passes only if the private method returns without throwing.
                typeof(HttpTools).GetMethod("loadNewVersion", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new HttpTools(server.address + "/files"), new object[] { param });
            }
        }

        [Fact]
        public void BleSerialReplyIsWhatTheBleAppIdIsBuiltFrom()
        {
            // WriteENCRYPTAPPIDChannel_onfinished -> read_Serial_BLE：先读 BLE 序列号，再写 APP ID
            Assert.Equal(new byte[] { 0, 0 }, SHChannelEngineer.getWriteENCRYPTAPPIDChannel_BLE().m_Custom_config.custom_config_data_src);
            // Serial bytes 1 to 16 form the reply that the APP ID is computed from.
            SHChannel channel = SHChannelEngineer.getReadDeviceSerial_BLE();
            byte[] serial = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            int cmdPacket = SHHIDChannel.cmd_packet;
            try
            {
                XControllerUpdate.isUpdate = true;
                // The reply is matched against the packet number of the channel just sent.
                SHHIDChannel.cmd_packet = channel.cmd_packet;
                SHHIDChannel.baseSendSHChannel(channel);
                // The reply frame is prefixed with three zero bytes before being fed in.
                SHHIDChannel.readBleHidData(new byte[3].Concat(ReadConfigTests.Reply(0, channel.CMD, serial, 0, 16, 16)).ToArray());

                // 8 个 16 位字异或：低字节 1^3^..^15 = 0，高字节 2^4^..^16 = 0x10
                Assert.Equal(new byte[] { 0, 0x10 }, SHChannelEngineer.getWriteENCRYPTAPPIDChannel_BLE().m_Custom_config.custom_config_data_src);
            }
            finally
            {
                // Zeroes the serial the reply filled, returning the derived APP ID source to the
                // {0, 0} the first assertion expects.
                System.Array.Clear(channel.m_Custom_config.custom_config_data_src);
                SHHIDChannel.cmd_packet = cmdPacket;
                XControllerUpdate.isUpdate = false;
            }
        }

        /// <summary>
        /// A block is the header struct's bytes followed by its payload. The header's pid carries
        /// the sub_pid in its upper 16 bits, as with 0x2005 | 1 &lt;&lt; 16 below.
        /// </summary>
        static byte[] Block(uint pid, uint address, byte[] data)
        {
            var header = new SHBootChannel.FIRMWARE_HEADER_T { version = 0x0201, desAddress = address, desLen = (uint)data.Length, pid = pid };
            return SHBuffer.StructToBytes(header).Concat(data).ToArray();
        }

        [Fact]
        public void WriteFirmwareChannelCarriesTheControllersBlockOfTheFileInOrder()
        {
            // Only main matches pid 0x2005 with sub_pid 1, so it is the block to be written, at
            // 0x4000. other has sub_pid 0, and ble is the pid 0 block.
            byte[] other = Enumerable.Range(0, 30).Select(i => (byte)0xEE).ToArray();
            byte[] ble = Enumerable.Range(0, 20).Select(i => (byte)(0x80 + i)).ToArray();
            byte[] main = Enumerable.Range(0, 100).Select(i => (byte)(i * 3 + 1)).ToArray();
            // 同 pid 不同 sub_pid 的块在前，BLE 块 (pid 0) 居中
            byte[] file = Block(0x2005, 0x1000, other).Concat(Block(0, 0x9000, ble)).Concat(Block(0x2005 | 1 << 16, 0x4000, main)).ToArray();

            var gamepadInfo = SHBootChannel.gamepad_Info;
            int cmdPacket = SHHIDChannel.cmd_packet;
            try
            {
                SHBootChannel.gamepad_Info = new SHBootChannel.GAMEPAD_INFO_T { pid = 0x2005, sub_pid = 1 };
                XControllerUpdate.firmwareBytes = file;
                XControllerUpdate.isUpdate = true;
                // readFileAsync 读完文件后的一步（文件读取本身需 WinRT）
                typeof(XControllerUpdate).GetMethod("getFirmwareHeader", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

                SHChannel channel = SHChannelEngineer.getWriteFirmwarefileChannel(XControllerUpdate.firmwareHeader);
                Assert.Equal(main, channel.m_Custom_config.custom_config_data_src);
                Assert.Equal(0x4000u, channel.m_Custom_config.custom_config_data_offset_address);
                Assert.Equal((int)SHBootChannel.SH_BOOT_CHANNEL_CMD.WRITE_FIRMWARE, channel.CMD);
                Assert.True(XControllerUpdate.isUpdateBLE());
                Assert.Equal(ble, XControllerUpdate.getFirmwareBLEBytes());

                // 设备逐包应答：每次从上次结束处继续，最后一包后结束
                var offsets = new List<uint>();
                int finished = 0;
                channel.unfinished += c => { offsets.Add(c.m_Custom_config.custom_config_data_offset); return true; };
                channel.onfinished += c => { finished++; return true; };
                SHHIDChannel.cmd_packet = channel.cmd_packet;
                SHHIDChannel.baseSendSHChannel(channel);
                // The three acks cover offsets 0, 46 and 92 with lengths 46, 46 and 8. unfinished
                // fires after the first two, recording 46 and 92. The last ack finishes the
                // channel and removes it from channels_Boot.
                for (int offset = 0; offset < main.Length; offset += 46)
                {
                    byte[] ack = ReadConfigTests.Reply(0, channel.CMD, main, offset, System.Math.Min(46, main.Length - offset), main.Length);
                    SHHIDChannel.readBleHidData(new byte[3].Concat(ack).ToArray());
                }
                Assert.Equal(new uint[] { 46, 92 }, offsets);
                Assert.Equal(1, finished);
                Assert.DoesNotContain(channel, SHHIDChannel.channels_Boot);
            }
            finally
            {
                // Restores the boot info and clears the firmware bytes, both headers and their
                // offsets, so later tests start without a loaded file.
                SHBootChannel.gamepad_Info = gamepadInfo;
                SHHIDChannel.cmd_packet = cmdPacket;
                XControllerUpdate.isUpdate = false;
                XControllerUpdate.firmwareBytes = null;
                XControllerUpdate.firmwareHeader = default;
                XControllerUpdate.firmwareHeaderBLE = default;
                XControllerUpdate.firmwareHeader_offset = 0;
                XControllerUpdate.firmwareHeaderBLE_offset = 0;
            }
        }
    }
}
