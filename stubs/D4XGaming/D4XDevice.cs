// Stand-in for the vendor's D4XGaming.Devices library (Xbox accessory messaging over the D4X driver),
// which no package registry serves. It holds only the members XControllerTools uses. There is no D4X
// driver behind it: no device is ever added, so D4XDevices stays empty and no message is received.
using System;
using System.Collections.Generic;

namespace D4XGaming.Devices
{
    public sealed class D4XDevice
    {
        public delegate void MessageBReceivedHandler(D4XDevice device, byte messageId, byte[] payload);

        public static event EventHandler<D4XDevice> D4XDeviceAdded;
        public static event EventHandler<D4XDevice> D4XDeviceRemoved;

        public static IReadOnlyList<D4XDevice> D4XDevices { get; } = new List<D4XDevice>();

        public event MessageBReceivedHandler MessageBReceived;

        public uint HardwareVendorId { get; }
        public uint HardwareProductId { get; }
        public string InstanceId { get; } = "";

        private D4XDevice() { }

        public void SendMessageId(byte[] data, uint messageId)
        {
            // Every send throws here, while the real library sends to a device.
            throw new InvalidOperationException("D4XGaming stand-in: no D4X device is connected");
        }
    }
}
