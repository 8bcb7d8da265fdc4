/*
 * Sequential structs that mirror native CAN records field for field, so field order and widths set
 * the byte layout exchanged with the native side; every field is a byte or a uint, so no padding
 * is inserted.
 */
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Can
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct mngtCANLINESTATUS
    {
        public byte bOpMode;
        public byte bBtReg0;
        public byte bBtReg1;
        public byte bBusLoad;
        public uint dwStatus;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct mngtCANMSGINFO
    {
        public byte bType;
        public byte bReserved;
        public byte bFlags;
        public byte bAccept;
    }

    /// <summary>
    /// This is 20 bytes: time, id, 4-byte info, then eight data bytes. Reordering fields breaks the
    /// native exchange.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct mngtCANMSG
    {
        public uint dwTime;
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
