/*
 * Declares the LIN receive FIFO reader; LinMessageReader throws on failure codes, returns false
 * from ReadMessage for a nonzero success code, and returns from ReadMessages the count the FIFO
 * reports.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Belrilor.Vci3.Bal.Lin
{
    public interface ILinMessageReader : IDisposable
    {
        ushort Capacity { get; }
        ushort FillCount { get; }
        ushort Threshold { get; set; }

        void AssignEvent(ManualResetEvent fifoEvent);
        void AssignEvent(AutoResetEvent fifoEvent);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ReadMessage(out LinMessage message);

        int ReadMessages(LinMessage[] messages);
    }
}
