/*
 * Sequential mirrors of native LIN records; field order and widths fix the layout, and no padding
 * is inserted because every field is naturally aligned.
 */
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Lin
{
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct mngtLINLINESTATUS
    {
        public byte bOpMode;
        public byte bReserved;
        public ushort wBitrate;
        public uint dwStatus;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct mngtLINMSGINFO
    {
        public byte bPid;
        public byte bType;
        public byte bDlen;
        public byte bFlags;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct mngtLINMSG
    {
        public uint dwTime;
        public mngtLINMSGINFO uMsgInfo;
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
