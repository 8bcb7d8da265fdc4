/*
 * Declares the reader side of a CAN receive FIFO: size and fill queries, a threshold with an event
 * to wait on, and single or batch reads.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Belrilor.Vci3.Bal.Can
{
    public interface ICanMessageReader : IDisposable
    {
        ushort Capacity { get; }
        ushort FillCount { get; }
        ushort Threshold { get; set; }

        void AssignEvent(ManualResetEvent fifoEvent);
        void AssignEvent(AutoResetEvent fifoEvent);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ReadMessage(out CanMessage message);

        int ReadMessages(CanMessage[] messages);
    }
}
