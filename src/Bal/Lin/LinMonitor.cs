using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Lin
{
    /// LinMonitor
    /// 
    /// Representation of a socket of a LIN resource.
    /// This class encapsulates all functionality of the native object
    /// ILinMonitor.
    internal partial class LinMonitor : LinSocket, ILinMonitor
    {
        private unsafe global::ILinMonitor* m_pLinMon;
        private bool m_fExOpen;

        private void __dtor__LinMonitor()
        {
            Cleanup();
        }

        /// LinMonitor::LinMonitor
        /// 
        /// Constructor of the class LinMonitor.
        /// <param name="pBalObj">Pointer to the native BAL object</param>
        /// <param name="bPortNo">Port number</param>
        /// <param name="busTypeIndex">Index of the bus type object of the BAL.</param>
        internal unsafe LinMonitor(global::IBalObject* pBalObj, byte bPortNo, byte busTypeIndex)
            : base(pBalObj, bPortNo, busTypeIndex)
        {
            // success stays false if field setup throws. The finally then disposes the base
            // socket, which the base constructor has already opened.
            bool success = false;
            try
            {
                // Every new monitor starts with a null m_pLinMon and m_fExOpen false.
                m_pLinMon = null;
                m_fExOpen = false;
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Creates the monitor on the socket and its FIFO; an exclusive monitor shuts out others.
        /// </summary>
        public unsafe void Initialize(ushort receiveFifoSize, bool exclusive)
        {
            Cleanup();
            Marshal.ThrowExceptionForHR(NativeSocket->CreateMonitor(exclusive, out m_pLinMon));
            m_fExOpen = exclusive;
            Marshal.ThrowExceptionForHR(m_pLinMon->Initialize(receiveFifoSize));
        }

        /// <summary>
        /// Activates the monitor: it receives from now on.
        /// </summary>
        public unsafe void Activate()
        {
            Marshal.ThrowExceptionForHR(m_pLinMon->Activate());
        }

        /// <summary>
        /// Deactivates the monitor.
        /// </summary>
        public unsafe void Deactivate()
        {
            Marshal.ThrowExceptionForHR(m_pLinMon->Deactivate());
        }

        /// <summary>
        /// Gets the current status of the monitor.
        /// </summary>
        public unsafe LinMonitorStatus MonitorStatus
        {
            get
            {
                mngtLINMONITORSTATUS sMonStatus;
                Marshal.ThrowExceptionForHR(m_pLinMon->GetStatus(&sMonStatus));
                return (new LinMonitorStatus(sMonStatus));
            }
        }

        /// <summary>
        /// Gets a reader of the receive FIFO.
        /// </summary>
        public unsafe ILinMessageReader GetMessageReader()
        {
            global::IFifoReader* pRxFifo;
            Marshal.ThrowExceptionForHR(m_pLinMon->GetReader(out pRxFifo));
            return (new LinMessageReader(pRxFifo));
        }

        private unsafe void Cleanup()
        {
            if (null != m_pLinMon)
            {
                m_pLinMon->Release();
                m_pLinMon = null;
            }
            m_fExOpen = false;
        }

        /// <summary>
        /// Same order as the other sockets: Cleanup first, then base.Dispose(true) in a finally, so
        /// the base is released even if Cleanup throws.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
        {
            if (fDisposing)
            {
                try
                {
                    __dtor__LinMonitor();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
