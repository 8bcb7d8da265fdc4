namespace Belrilor.Vci3.Bal.Can
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// This interface represents a read access of a CAN frame FIFO.
    /// </summary>
    internal partial class CanMessageReader : ICanMessageReader
    {
        /// <summary>
        /// Native receive FIFO reader, released in Cleanup.
        /// </summary>
        unsafe IFifoReader*       m_pRxFifo;

        internal unsafe CanMessageReader(IFifoReader* pRxFifo)
        {
            m_pRxFifo = pRxFifo;
        }

        /// <summary>
        /// Gets the number of entries the FIFO holds.
        /// </summary>
        public unsafe ushort Capacity
        {
            get { return (m_pRxFifo->GetCapacity()); }
        }

        /// <summary>
        /// Gets the number of messages in the FIFO.
        /// </summary>
        public unsafe ushort FillCount
        {
            get { return (m_pRxFifo->GetFillCount()); }
        }

        /// <summary>
        /// Gets or sets the count at which the assigned event is set.
        /// </summary>
        public unsafe ushort Threshold
        {
            get { return (m_pRxFifo->GetThreshold()); }
            set { Marshal.ThrowExceptionForHR(m_pRxFifo->SetThreshold(value)); }
        }

        /// <summary>
        /// Assigns an event that is set when the FIFO holds at least Threshold messages.
        /// </summary>
        public unsafe void AssignEvent(ManualResetEvent fifoEvent)
        {
            Marshal.ThrowExceptionForHR(m_pRxFifo->AssignEvent(fifoEvent.SafeWaitHandle.DangerousGetHandle()));
        }

        /// <summary>
        /// Assigns an event that is set when the FIFO holds at least Threshold messages.
        /// </summary>
        public unsafe void AssignEvent(AutoResetEvent fifoEvent)
        {
            Marshal.ThrowExceptionForHR(m_pRxFifo->AssignEvent(fifoEvent.SafeWaitHandle.DangerousGetHandle()));
        }

        /// <summary>
        /// Reads the next message; false when the FIFO is empty.
        /// </summary>
        public unsafe bool ReadMessage(out CanMessage message)
        {
            mngtCANMSG sCanMsg;
            int hr = m_pRxFifo->GetDataEntry(&sCanMsg);

            Marshal.ThrowExceptionForHR(hr);
            message = new CanMessage();
            message.m_CanMsg = sCanMsg;
            return (0 == hr);
        }

        /// <summary>
        /// Reads as many messages as there are and the array holds.
        /// </summary>
        /// <returns>The number of messages read.</returns>
        public unsafe int ReadMessages(CanMessage[] messages)
        {
            fixed (CanMessage* pMsgs = messages)
            {
                return (m_pRxFifo->GetDataEntries(pMsgs, messages.Length));
            }
        }

        private unsafe void Cleanup()
        {
            if (null != m_pRxFifo)
            {
                m_pRxFifo->Release();
                m_pRxFifo = null;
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
