/*
 * Sequential mirror of a native channel status: the line status, then activation and overrun flags
 * held as ints, then two FIFO load bytes.
 */
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Can
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct mngtCANCHANSTATUS
    {
        public mngtCANLINESTATUS sLineStatus;
        public int fActivated;
        public int fRxOverrun;
        public byte bRxFifoLoad;
        public byte bTxFifoLoad;
    }
}
