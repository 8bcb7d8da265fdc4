/*
 * Declares LIN line control and message writing, with the status bits, operating modes and the
 * mode-and-bitrate pair passed to InitLine.
 */
using System;
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Lin
{
    /// This enumeration is used to describe util bits for checking status.
    [Flags]
    public enum LinCtrlStatus : long
    {
        // initialization
        InInit   = 0x00010,
        // receive message overrun 
        Overrun = 0x00001,
    }

    [Flags]
    public enum LinOperatingModes : int
    {
        Slave = 0,
        Master = 1,
        Errors = 2,
    }

    public struct LinInitLine
    {
        public LinOperatingModes OperatingMode;
        public LinBitrate Bitrate;
    }

    public interface ILinControl : ILinSocket
    {
        void InitLine(LinInitLine initLine);
        void ResetLine();
        void StartLine();
        void StopLine();
        void WriteMessage([MarshalAs(UnmanagedType.U1)] bool send, LinMessage message);
    }
}
