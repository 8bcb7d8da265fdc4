namespace Belrilor.Vci3.Bal.Can
{
    using System;

    /// <summary>
    /// Controller interface to set physical layer properties and line status, transceiver access.
    /// </summary>
    internal partial class CanSocket : BalResource, ICanSocket
    {
        /// <summary>
        /// Native socket and capability pointers owned by this wrapper and released in Cleanup.
        /// </summary>
        unsafe global::ICanSocket* m_pSocket;
        unsafe _CANCAPABILITIES*   m_psCanCap;

        // IDisposable Members

        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // free up managed objects
                try
                {
                    // The socket's own pointers are released first, while the base part is still
                    // intact.
                    Cleanup();
                }
                finally
                {
                    // Runs in finally so the base part is disposed even when Cleanup throws.
                    base.Dispose(true);
                }
            }
            else
            {
                // and unmanaged ones that are not released by the garbage
                // collector as well
                base.Dispose(false);
            }
        }
    }
}
