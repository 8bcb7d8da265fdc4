namespace Belrilor.Vci3.Bal.Can
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This interface represents a CAN frame transmit and receive procedure
    /// with interrupt support and message queue.
    /// </summary>
    internal partial class CanChannel : CanSocket, ICanChannel
    {
        unsafe global::ICanChannel* m_pCanChn;
        Boolean m_fExOpen;

        // CanChannel Interface

        internal unsafe CanChannel(global::IBalObject* pBalObj, byte bPortNo, byte busTypeIndex) :
            base(pBalObj, bPortNo, busTypeIndex)
        {
            // Becomes true only as the last step of the try block, so any exception before it
            // leaves it false.
            bool fResult = false;

            try
            {
                // No native channel is attached at construction.
                m_pCanChn = null;
                fResult = true;
            }
            finally
            {
                if (false == fResult)
                {
                    // If construction fails, the socket part built by the base constructor is
                    // released here, because the caller never gets an object it could dispose.
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Creates the channel on the socket and its FIFOs; an exclusive channel shuts out others.
        /// </summary>
        public unsafe void Initialize(ushort receiveFifoSize, ushort transmitFifoSize, bool exclusive)
        {
            Cleanup();
            Marshal.ThrowExceptionForHR(NativeSocket->CreateChannel(exclusive, out m_pCanChn));
            m_fExOpen = exclusive;
            Marshal.ThrowExceptionForHR(m_pCanChn->Initialize(receiveFifoSize, transmitFifoSize));
        }

        /// <summary>
        /// Activates the channel: it receives and sends from now on.
        /// </summary>
        public unsafe void Activate()
        {
            Marshal.ThrowExceptionForHR(m_pCanChn->Activate());
        }

        /// <summary>
        /// Deactivates the channel.
        /// </summary>
        public unsafe void Deactivate()
        {
            Marshal.ThrowExceptionForHR(m_pCanChn->Deactivate());
        }

        /// <summary>
        /// Gets the current status of the channel.
        /// </summary>
        public unsafe CanChannelStatus ChannelStatus
        {
            get
            {
                mngtCANCHANSTATUS sChanStatus;
                Marshal.ThrowExceptionForHR(m_pCanChn->GetStatus(&sChanStatus));
                return (new CanChannelStatus(sChanStatus));
            }
        }

        /// <summary>
        /// Gets a reader of the receive FIFO.
        /// </summary>
        public unsafe ICanMessageReader GetMessageReader()
        {
            IFifoReader* pRxFifo;
            Marshal.ThrowExceptionForHR(m_pCanChn->GetReader(out pRxFifo));
            return (new CanMessageReader(pRxFifo));
        }

        /// <summary>
        /// Gets a writer of the transmit FIFO.
        /// </summary>
        public unsafe ICanMessageWriter GetMessageWriter()
        {
            IFifoWriter* pTxFifo;
            Marshal.ThrowExceptionForHR(m_pCanChn->GetWriter(out pTxFifo));
            return (new CanMessageWriter(pTxFifo));
        }

        private unsafe void Cleanup()
        {
            if (null != m_pCanChn)
            {
                m_pCanChn->Release();
                m_pCanChn = null;
            }
            m_fExOpen = false;
        }

        // IDisposable Members

        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // free up managed objects
                try
                {
                    // Channel resources are released before the socket part.
                    Cleanup();
                }
                finally
                {
                    // Runs in finally so the socket part is disposed even when Cleanup throws.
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
