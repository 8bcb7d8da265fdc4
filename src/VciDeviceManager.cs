namespace Belrilor.Vci3
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Provides access to hardware devices, their life cycle and related
    /// services like IVciDeviceNotification.
    /// </summary>
    internal partial class VciDeviceManager : IVciDeviceManager
    {
        /// <summary>
        /// Native device manager pointer owned by this wrapper and released in Cleanup.
        /// </summary>
        unsafe global::IVciDeviceManager*     m_pDevMan;

        internal unsafe VciDeviceManager()
        {
            Marshal.ThrowExceptionForHR(VciServerNative.GetDeviceManager(out m_pDevMan));
        }

        /// <summary>
        /// Gets a snapshot of the currently available devices.
        /// </summary>
        public unsafe IVciDeviceList GetDeviceList()
        {
            return (new VciDeviceList(m_pDevMan));
        }

        private unsafe void Cleanup()
        {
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
            GC.SuppressFinalize(this);
        }
    }
}
