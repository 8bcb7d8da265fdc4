namespace Belrilor.Vci3.Bal.Can
{
    using System;

    /// <summary>
    /// This interface represents a CAN frame transmit and receive procedure
    /// with interrupt support and message queue.
    /// </summary>
    internal partial class CanChannel : CanSocket, ICanChannel
    {
        unsafe global::ICanChannel* m_pCanChn;
        Boolean m_fExOpen;

        // CanChannel Interface

        internal unsafe CanChannel(global::IBalObject* pBalObj, byte bPortNo, byte busTypeIndex) :
            base(pBalObj, bPortNo, busTypeIndex)
        {
            // Becomes true only as the last step of the try block, so any exception before it
            // leaves it false.
            bool fResult = false;

            try
            {
                // No native channel is attached at construction.
                m_pCanChn = null;
                fResult = true;
            }
            finally
            {
                if (false == fResult)
                {
                    // If construction fails, the socket part built by the base constructor is
                    // released here, because the caller never gets an object it could dispose.
                    base.Dispose(true);
                }
            }

            return;
        }


        // IDisposable Members

        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // free up managed objects
                try
                {
                    // Channel resources are released before the socket part.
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
