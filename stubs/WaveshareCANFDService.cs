// Stand-in for the Waveshare USB-CAN-FD SDK wrapper (namespace/class WaveshareCANFDService): only the members LanveVio uses.
// There is no adapter driver here, so Open finds no device and returns false, as the SDK does when
// no adapter answers; Send fails while the channel is closed.
using System;

namespace WaveshareCANFDService
{
    public class CanFdFrame
    {
        public uint ID { get; set; }
        public byte DataLen { get; set; }
        public byte[] Data { get; set; }
    }

    public class WaveshareCANFDService
    {
        public WaveshareCANFDService(int canal) { Canal = canal; }

        public int Canal { get; }
        public bool IsOpen { get; private set; }

        public bool Open(Action<CanFdFrame> aoReceber)
        {
            IsOpen = false;
            return IsOpen;
        }

        public bool Send(uint id, byte[] data)
        {
            return IsOpen;
        }

        public void Close()
        {
            IsOpen = false;
        }
    }
}
