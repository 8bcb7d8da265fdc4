namespace Belrilor.Vci3.Bal.Lin
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Controller interface to set physical layer properties and line status, transceiver access.
    /// </summary>
    internal partial class LinSocket : BalResource, ILinSocket
    {
        /// <summary>
        /// Native socket and capability pointers, released in Cleanup.
        /// </summary>
        unsafe global::ILinSocket* m_pSocket;
        unsafe _LINCAPABILITIES*   m_psLinCap;

        internal unsafe LinSocket(global::IBalObject* pBalObj, byte bPortNo, byte busTypeIndex) :
            base(bPortNo, VciBusType.Lin, busTypeIndex)
        {
            bool fResult = false;

            try
            {
                m_psLinCap = (_LINCAPABILITIES*)Marshal.AllocHGlobal(sizeof(_LINCAPABILITIES));
                Marshal.ThrowExceptionForHR(pBalObj->OpenSocket(bPortNo, out m_pSocket));
                Marshal.ThrowExceptionForHR(m_pSocket->GetCapabilities(m_psLinCap));
                fResult = true;
            }
            finally
            {
                if (false == fResult)
                {
                    Cleanup();
                }
            }
        }

        /// <summary>
        /// Gets the native socket, from which a monitor is created.
        /// </summary>
        internal unsafe global::ILinSocket* NativeSocket
        {
            get { return (m_pSocket); }
        }

        /// <summary>
        /// Gets the current status of the LIN line.
        /// </summary>
        public unsafe LinLineStatus LineStatus
        {
            get
            {
                mngtLINLINESTATUS sLineStatus;
                Marshal.ThrowExceptionForHR(m_pSocket->GetLineStatus(&sLineStatus));
                return (new LinLineStatus(sLineStatus));
            }
        }

        /// <summary>
        /// Gets the features of the controller.
        /// </summary>
        public unsafe LinFeatures Features
        {
            get { return ((LinFeatures)m_psLinCap->dwFeatures); }
        }

        public bool SupportsMasterMode
        {
            get { return (0 != (Features & LinFeatures.Master)); }
        }

        public bool SupportsAutorate
        {
            get { return (0 != (Features & LinFeatures.Autorate)); }
        }

        public bool SupportsErrorFrames
        {
            get { return (0 != (Features & LinFeatures.ErrFrame)); }
        }

        public bool SupportsBusLoadComputation
        {
            get { return (0 != (Features & LinFeatures.Busload)); }
        }

        /// <summary>
        /// Gets the controller's clock frequency in Hz.
        /// </summary>
        public unsafe uint ClockFrequency
        {
            get { return (m_psLinCap->dwClockFreq); }
        }

        /// <summary>
        /// Gets the divisor of the clock frequency for the time stamp counter.
        /// </summary>
        public unsafe uint TimeStampCounterDivisor
        {
            get { return (m_psLinCap->dwTscDivisor); }
        }

        private unsafe void Cleanup()
        {
            if (null != m_pSocket)
            {
                m_pSocket->Release();
                m_pSocket = null;
            }
            if (null != m_psLinCap)
            {
                Marshal.FreeHGlobal((IntPtr)m_psLinCap);
                m_psLinCap = null;
            }
        }

        // IDisposable Members

        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // free up managed objects
                try
                {
                    // Socket resources are released before the base resource.
                    Cleanup();
                }
                finally
                {
                    // Runs in finally so the base part is disposed even when Cleanup throws.
                    base.Dispose(true);
                }
            }
            else
            {
                // and unmanaged ones that are not released by the garbage
                // collector as well
                base.Dispose(false);
            }
        }
    }
}
