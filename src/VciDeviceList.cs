namespace Belrilor.Vci3
{
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// Snapshot of currently available devices.
    /// </summary>
    internal partial class VciDeviceList : IVciDeviceList
    {
        /// <summary>
        /// Native manager and enumerator pointers owned by this snapshot and released in Cleanup.
        /// </summary>
        unsafe global::IVciDeviceManager* m_pDevMan;
        unsafe IVciEnumDevice*    m_pEnuDev;

        internal unsafe VciDeviceList(global::IVciDeviceManager* pDevMan)
        {
            m_pDevMan = pDevMan;
            m_pDevMan->AddRef();
            Marshal.ThrowExceptionForHR(m_pDevMan->EnumDevices(out m_pEnuDev));
        }

        /// <summary>
        /// Returns an enumerator over the devices, each a new <see cref="IVciDevice"/>.
        /// </summary>
        public unsafe IEnumerator GetEnumerator()
        {
            IVciEnumDevice* pEnuDev;
            Marshal.ThrowExceptionForHR(m_pDevMan->EnumDevices(out pEnuDev));
            return (new VciDeviceEnumerator(pEnuDev));
        }

        /// <summary>
        /// Assigns an event that is set when a device is plugged or unplugged.
        /// </summary>
        public unsafe void AssignEvent(ManualResetEvent changeEvent)
        {
            Marshal.ThrowExceptionForHR(m_pEnuDev->AssignEvent(changeEvent.SafeWaitHandle.DangerousGetHandle()));
        }

        /// <summary>
        /// Assigns an event that is set when a device is plugged or unplugged.
        /// </summary>
        public unsafe void AssignEvent(AutoResetEvent changeEvent)
        {
            Marshal.ThrowExceptionForHR(m_pEnuDev->AssignEvent(changeEvent.SafeWaitHandle.DangerousGetHandle()));
        }

        private unsafe void Cleanup()
        {
            if (null != m_pEnuDev)
            {
                m_pEnuDev->Release();
                m_pEnuDev = null;
            }
            if (null != m_pDevMan)
            {
                m_pDevMan->Release();
                m_pDevMan = null;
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
            System.GC.SuppressFinalize(this);
        }
    }
}
