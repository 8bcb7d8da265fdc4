namespace Belrilor.Vci3.Bal.Can
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// This interface represents a write access of a CAN frame FIFO.
    /// </summary>
    internal partial class CanMessageWriter : ICanMessageWriter
    {
        /// <summary>
        /// Native transmit FIFO writer, released in Cleanup.
        /// </summary>
        unsafe IFifoWriter*       m_pTxFifo;

        internal unsafe CanMessageWriter(IFifoWriter* pTxFifo)
        {
            m_pTxFifo = pTxFifo;
        }

        /// <summary>
        /// Gets the number of entries the FIFO holds.
        /// </summary>
        public unsafe ushort Capacity
        {
            get { return (m_pTxFifo->GetCapacity()); }
        }

        /// <summary>
        /// Gets the number of free entries in the FIFO.
        /// </summary>
        public unsafe ushort FreeCount
        {
            get { return (m_pTxFifo->GetFreeCount()); }
        }

        /// <summary>
        /// Gets or sets the count at which the assigned event is set.
        /// </summary>
        public unsafe ushort Threshold
        {
            get { return (m_pTxFifo->GetThreshold()); }
            set { Marshal.ThrowExceptionForHR(m_pTxFifo->SetThreshold(value)); }
        }

        /// <summary>
        /// Assigns an event that is set when the FIFO has at least Threshold free entries.
        /// </summary>
        public unsafe void AssignEvent(ManualResetEvent fifoEvent)
        {
            Marshal.ThrowExceptionForHR(m_pTxFifo->AssignEvent(fifoEvent.SafeWaitHandle.DangerousGetHandle()));
        }

        /// <summary>
        /// Assigns an event that is set when the FIFO has at least Threshold free entries.
        /// </summary>
        public unsafe void AssignEvent(AutoResetEvent fifoEvent)
        {
            Marshal.ThrowExceptionForHR(m_pTxFifo->AssignEvent(fifoEvent.SafeWaitHandle.DangerousGetHandle()));
        }

        /// <summary>
        /// Puts a message into the FIFO; false when it is full.
        /// </summary>
        public unsafe bool SendMessage(CanMessage message)
        {
            return (0 == m_pTxFifo->PutDataEntry(&message.m_CanMsg));
        }

        /// <summary>
        /// Puts as many of the messages into the FIFO as it has room for.
        /// </summary>
        /// <returns>The number of messages put.</returns>
        public unsafe int SendMessages(CanMessage[] messages)
        {
            fixed (CanMessage* pMsgs = messages)
            {
                return (m_pTxFifo->PutDataEntries(pMsgs, messages.Length));
            }
        }

        private unsafe void Cleanup()
        {
            if (null != m_pTxFifo)
            {
                m_pTxFifo->Release();
                m_pTxFifo = null;
            }
        }

        // IDisposable Members

        protected virtual void Dispose(bool fDisposing)
        {
            // Cleanup runs only when disposing explicitly; the false branch does nothing.
            if (fDisposing)
            {
                // free up managed resources
                Cleanup();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
