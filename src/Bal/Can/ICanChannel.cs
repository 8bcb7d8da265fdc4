/*
 * Declares a CAN channel socket: it is set up with receive and transmit FIFO sizes, switched on
 * and off, and hands out reader and writer objects for those FIFOs.
 */
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Can
{
    public interface ICanChannel : ICanSocket
    {
        CanChannelStatus ChannelStatus { get; }

        ICanMessageReader GetMessageReader();
        ICanMessageWriter GetMessageWriter();
        void Initialize(ushort receiveFifoSize, ushort transmitFifoSize, [MarshalAs(UnmanagedType.U1)] bool exclusive);
        void Activate();
        void Deactivate();
    }
}
