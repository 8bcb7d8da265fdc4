using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Belrilor.Vci3.Bal.Lin
{

    internal partial class LinMessageReader : ILinMessageReader
    {
        private unsafe global::IFifoReader* m_pRxFifo;

        internal unsafe LinMessageReader(global::IFifoReader* pRxFifo)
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
        public unsafe bool ReadMessage(out LinMessage message)
        {
            mngtLINMSG sLinMsg;
            int hr = m_pRxFifo->GetDataEntry(&sLinMsg);

            Marshal.ThrowExceptionForHR(hr);
            message = new LinMessage();
            message.m_LinMsg = sLinMsg;
            return (0 == hr);
        }

        /// <summary>
        /// Reads as many messages as there are and the array holds.
        /// </summary>
        /// <returns>The number of messages read.</returns>
        public unsafe int ReadMessages(LinMessage[] messages)
        {
            fixed (LinMessage* pMsgs = messages)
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

        private void __dtor__LinMessageReader()
        {
            Cleanup();
        }

        /// <summary>
        /// Cleanup runs only for an explicit Dispose; a call with fDisposing false does nothing here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
        {
            if (fDisposing)
            {
                __dtor__LinMessageReader();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed only after Dispose(true) has run Cleanup.
            GC.SuppressFinalize(this);
        }
    }
}
