namespace Belrilor.Vci3.Bal.Can
{
    /// <summary>
    /// Represents a scheduler to handle up to 32 cyclic CAN messages.
    /// </summary>
    internal partial class CanScheduler : CanSocket, ICanScheduler
    {
        unsafe global::ICanScheduler* m_pCanShd;
        /// <summary>
        /// Messages handled by this scheduler, released in Cleanup.
        /// </summary>
        CanCyclicTXMsg[] m_aCtxMsg;

        // IDisposable Members

        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // free up managed objects
                try
                {
                    // Scheduler resources are released before the socket part.
                    Cleanup();
                }
                finally
                {
                    // Runs in finally so the socket part is disposed even when Cleanup throws.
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
