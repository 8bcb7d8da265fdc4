namespace Belrilor.Vci3
{
    using System;
    using System.Collections;

    /// <summary>
    /// Supports a simple iteration over a collection.
    /// </summary>
    internal partial class VciDeviceEnumerator : IEnumerator, IDisposable
    {
        /// <summary>
        /// Native enumerator and the current device, released together in Cleanup.
        /// </summary>
        unsafe IVciEnumDevice*       m_pEnuDev;
        IVciDevice        m_pCurDev;

        // IDisposable members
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
