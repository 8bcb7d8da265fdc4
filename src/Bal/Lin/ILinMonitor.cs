/*
 * Declares a LIN receive-only monitor; LinMonitor creates the native monitor in Initialize, so
 * Initialize must come before the other members.
 */
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Lin
{
    public interface ILinMonitor : ILinSocket
    {
        LinMonitorStatus MonitorStatus { get; }

        ILinMessageReader GetMessageReader();
        void Initialize(ushort receiveFifoSize, [MarshalAs(UnmanagedType.U1)] bool exclusive);
        void Activate();
        void Deactivate();
    }
}
