namespace Belrilor.Vci3.Bal.Can
{
    using System;

    /// <summary>
    /// This interface represents a read access of a CAN frame FIFO.
    /// </summary>
    internal partial class CanMessageReader : ICanMessageReader
    {
        /// <summary>
        /// Native receive FIFO reader, released in Cleanup.
        /// </summary>
        unsafe IFifoReader*       m_pRxFifo;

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
