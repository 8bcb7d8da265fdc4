namespace Belrilor.Vci3
{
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
