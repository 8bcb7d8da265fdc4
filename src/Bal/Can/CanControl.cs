namespace Belrilor.Vci3.Bal.Can
{
    using System;

    /// <summary>
    /// This interface represents a CAN physical layer and status control object.
    /// </summary>
    internal partial class CanControl : CanSocket, ICanControl
    {
        /// <summary>
        /// Native control pointer, released in Cleanup before the socket part.
        /// </summary>
        unsafe global::ICanControl* m_pCanCtl;

        // IDisposable Members

        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // free up managed objects
                try
                {
                    // Control resources go first, while the socket part is still valid.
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
