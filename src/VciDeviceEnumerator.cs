namespace Belrilor.Vci3
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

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

        internal unsafe VciDeviceEnumerator(IVciEnumDevice* pEnuDev)
        {
            m_pEnuDev = pEnuDev;
            m_pCurDev = null;
        }

        /// <summary>
        /// Gets the current device.
        /// </summary>
        public object Current
        {
            get { return (m_pCurDev); }
        }

        /// <summary>
        /// Advances to the next device; false at the end of the list.
        /// </summary>
        public unsafe bool MoveNext()
        {
            global::IVciDevice* pDevObj;
            int hr = m_pEnuDev->Next(out pDevObj);

            Marshal.ThrowExceptionForHR(hr);
            m_pCurDev = (0 == hr) ? new VciDevice(pDevObj) : null;
            return (null != m_pCurDev);
        }

        /// <summary>
        /// Sets the enumerator to its initial position, before the first device.
        /// </summary>
        public unsafe void Reset()
        {
            Marshal.ThrowExceptionForHR(m_pEnuDev->Reset());
            m_pCurDev = null;
        }

        private unsafe void Cleanup()
        {
            // The current device stays with whoever took it; only the reference is dropped.
            m_pCurDev = null;
            if (null != m_pEnuDev)
            {
                m_pEnuDev->Release();
                m_pEnuDev = null;
            }
        }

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
