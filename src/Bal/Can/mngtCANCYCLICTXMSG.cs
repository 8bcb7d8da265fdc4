/*
 * Sequential mirror of a native cyclic transmit entry; the 2-byte cycle time and two mode bytes
 * put dwMsgId at offset 4, for 20 bytes in all.
 */
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Can
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct mngtCANCYCLICTXMSG
    {
        public ushort wCycleTime;
        public byte bIncrMode;
        public byte bByteIndex;
        public uint dwMsgId;
        public mngtCANMSGINFO uMsgInfo;
        public byte bData1;
        public byte bData2;
        public byte bData3;
        public byte bData4;
        public byte bData5;
        public byte bData6;
        public byte bData7;
        public byte bData8;
    }
}
