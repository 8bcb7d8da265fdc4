namespace Belrilor.Vci3
{
    using System;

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
