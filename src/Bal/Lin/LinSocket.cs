namespace Belrilor.Vci3.Bal.Lin
{
    using System;

    /// <summary>
    /// Controller interface to set physical layer properties and line status, transceiver access.
    /// </summary>
    internal partial class LinSocket : BalResource, ILinSocket
    {
        /// <summary>
        /// Native socket and capability pointers, released in Cleanup.
        /// </summary>
        unsafe global::ILinSocket* m_pSocket;
        unsafe _LINCAPABILITIES*   m_psLinCap;

        // IDisposable Members

        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // free up managed objects
                try
                {
                    // Socket resources are released before the base resource.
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
