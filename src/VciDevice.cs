namespace Belrilor.Vci3
{
    using System;

    /// <summary>
    /// Device information.
    /// </summary>
    internal partial class VciDevice : IVciDevice
    {
        /// <summary>
        /// Native device object and its info block, released in Cleanup.
        /// </summary>
        unsafe global::IVciDevice* m_pDevObj;
        unsafe _VCIDEVICEINFO*     m_psDevInf;

        public override string ToString()
        {
            // The object id is printed as 16 hex digits, e.g. id 0x1A gives "[000000000000001A]".
            return string.Format("[{0:X16}] {1} - {2}", (ulong)((IVciDevice)this).VciObjectId, ((IVciDevice)this).Manufacturer, ((IVciDevice)this).Description);
        }

        // IDisposable Members

        protected virtual void Dispose(bool fDisposing)
        {
            // Native pointers are released only on the explicit Dispose path.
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
