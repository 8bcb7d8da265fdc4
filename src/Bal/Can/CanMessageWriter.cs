namespace Belrilor.Vci3.Bal.Can
{
    using System;

    /// <summary>
    /// This interface represents a write access of a CAN frame FIFO.
    /// </summary>
    internal partial class CanMessageWriter : ICanMessageWriter
    {
        /// <summary>
        /// Native transmit FIFO writer, released in Cleanup.
        /// </summary>
        unsafe IFifoWriter*       m_pTxFifo;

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
