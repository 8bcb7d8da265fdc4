namespace Belrilor.Vci3.Bal
{
    using System;

    /// <summary>
    /// Represents a bus access component.
    /// </summary>
    internal partial class BalObject : IBalObject
    {
        /// <summary>
        /// Native object pointers owned by this wrapper; Cleanup is what releases them.
        /// </summary>
        unsafe global::IBalObject* m_pBalObj;
        unsafe _BALFEATURES*       m_psBalInf;
        BalResourceCollection      m_pSocCol;

        // IDisposable members
        protected virtual void Dispose(bool fDisposing)
        {
            // Cleanup runs only on the explicit Dispose path; the fDisposing false branch releases
            // nothing here.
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
