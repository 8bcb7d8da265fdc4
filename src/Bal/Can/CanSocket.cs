namespace Belrilor.Vci3.Bal.Can
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Controller interface to set physical layer properties and line status, transceiver access.
    /// </summary>
    internal partial class CanSocket : BalResource, ICanSocket
    {
        /// <summary>
        /// Native socket and capability pointers owned by this wrapper and released in Cleanup.
        /// </summary>
        unsafe global::ICanSocket* m_pSocket;
        unsafe _CANCAPABILITIES*   m_psCanCap;

        internal unsafe CanSocket(global::IBalObject* pBalObj, byte bPortNo, byte busTypeIndex) :
            base(bPortNo, VciBusType.Can, busTypeIndex)
        {
            bool fResult = false;

            try
            {
                m_psCanCap = (_CANCAPABILITIES*)Marshal.AllocHGlobal(sizeof(_CANCAPABILITIES));
                Marshal.ThrowExceptionForHR(pBalObj->OpenSocket(bPortNo, out m_pSocket));
                Marshal.ThrowExceptionForHR(m_pSocket->GetCapabilities(m_psCanCap));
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
        /// Gets the native socket, from which a channel is created.
        /// </summary>
        internal unsafe global::ICanSocket* NativeSocket
        {
            get { return (m_pSocket); }
        }

        /// <summary>
        /// Gets the type of the CAN controller.
        /// </summary>
        public unsafe CanCtrlType ControllerType
        {
            get { return ((CanCtrlType)m_psCanCap->wCtrlType); }
        }

        /// <summary>
        /// Gets the bus coupling.
        /// </summary>
        public unsafe CanBusCouplings BusCoupling
        {
            get { return ((CanBusCouplings)m_psCanCap->wBusCoupling); }
        }

        /// <summary>
        /// Gets the controller's clock frequency in Hz.
        /// </summary>
        public unsafe uint ClockFrequency
        {
            get { return (m_psCanCap->dwClockFreq); }
        }

        /// <summary>
        /// Gets the divisor of the clock frequency for the time stamp counter.
        /// </summary>
        public unsafe uint TimeStampCounterDivisor
        {
            get { return (m_psCanCap->dwTscDivisor); }
        }

        /// <summary>
        /// Gets the divisor of the clock frequency for the cyclic message timer.
        /// </summary>
        public unsafe uint CyclicMessageTimerDivisor
        {
            get { return (m_psCanCap->dwCmsDivisor); }
        }

        /// <summary>
        /// Gets the largest cycle of a cyclic message, in timer ticks.
        /// </summary>
        public unsafe uint MaxCyclicMessageTicks
        {
            get { return (m_psCanCap->dwCmsMaxTicks); }
        }

        /// <summary>
        /// Gets the divisor of the clock frequency for the delayed transmit timer.
        /// </summary>
        public unsafe uint DelayedTXTimerDivisor
        {
            get { return (m_psCanCap->dwDtxDivisor); }
        }

        /// <summary>
        /// Gets the largest delay of a delayed transmission, in timer ticks.
        /// </summary>
        public unsafe uint MaxDelayedTXTicks
        {
            get { return (m_psCanCap->dwDtxMaxTicks); }
        }

        /// <summary>
        /// Gets the current status of the CAN line.
        /// </summary>
        public unsafe CanLineStatus LineStatus
        {
            get
            {
                mngtCANLINESTATUS sLineStatus;
                Marshal.ThrowExceptionForHR(m_pSocket->GetLineStatus(&sLineStatus));
                return (new CanLineStatus(sLineStatus));
            }
        }

        /// <summary>
        /// Gets the features of the controller.
        /// </summary>
        public unsafe CanFeatures Features
        {
            get { return ((CanFeatures)m_psCanCap->dwFeatures); }
        }

        public bool SupportsStdOrExtFrames
        {
            get { return (0 != (Features & CanFeatures.StdOrExt)); }
        }

        public bool SupportsStdAndExtFrames
        {
            get { return (0 != (Features & CanFeatures.StdAndExt)); }
        }

        public bool SupportsRemoteFrames
        {
            get { return (0 != (Features & CanFeatures.RemoteFrame)); }
        }

        public bool SupportsErrorFrames
        {
            get { return (0 != (Features & CanFeatures.ErrFrame)); }
        }

        public bool SupportsBusLoadComputation
        {
            get { return (0 != (Features & CanFeatures.Busload)); }
        }

        public bool SupportsExactMessageFilter
        {
            get { return (0 != (Features & CanFeatures.IdFilter)); }
        }

        public bool SupportsListenOnlyMode
        {
            get { return (0 != (Features & CanFeatures.ListOnly)); }
        }

        public bool SupportsCyclicMessageScheduler
        {
            get { return (0 != (Features & CanFeatures.Scheduler)); }
        }

        public bool SupportsErrorFrameGeneration
        {
            get { return (0 != (Features & CanFeatures.GenErrFrame)); }
        }

        public bool SupportsDelayedTransmission
        {
            get { return (0 != (Features & CanFeatures.DelayedTX)); }
        }

        private unsafe void Cleanup()
        {
            if (null != m_pSocket)
            {
                m_pSocket->Release();
                m_pSocket = null;
            }
            if (null != m_psCanCap)
            {
                Marshal.FreeHGlobal((IntPtr)m_psCanCap);
                m_psCanCap = null;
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
                    // The socket's own pointers are released first, while the base part is still
                    // intact.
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
