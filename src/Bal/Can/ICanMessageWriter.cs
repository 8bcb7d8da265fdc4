/*
 * Declares the writer side of a CAN transmit FIFO: free-space queries, a threshold with an event
 * to wait on, and single or batch sends.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Belrilor.Vci3.Bal.Can
{
    public interface ICanMessageWriter : IDisposable
    {
        ushort Capacity { get; }
        ushort FreeCount { get; }
        ushort Threshold { get; set; }

        void AssignEvent(ManualResetEvent fifoEvent);
        void AssignEvent(AutoResetEvent fifoEvent);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SendMessage(CanMessage message);

        int SendMessages(CanMessage[] messages);
    }
}
