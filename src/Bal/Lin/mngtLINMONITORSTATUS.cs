/*
 * Sequential mirror of the native monitor status, which LinMonitor.MonitorStatus fills and wraps
 * in a LinMonitorStatus.
 */
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Lin
{
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct mngtLINMONITORSTATUS
    {
        public mngtLINLINESTATUS sLineStatus;
        public int fActivated;
        public int fRxOverrun;
        public byte bRxFifoLoad;
    }
}
