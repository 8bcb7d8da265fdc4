using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;

namespace Belrilor.Vci3
{
    /// <summary>
    /// The list is disposable as well as enumerable, so it is released once enumeration is done.
    /// </summary>
    public interface IVciDriverList : IEnumerable, IDisposable
    {
        void AssignEvent(ManualResetEvent changeEvent);
        void AssignEvent(AutoResetEvent changeEvent);
    }

    public interface IVciDriverManager : IDisposable
    {
        IVciDriverList GetDriverList();
    }

    /// <summary>
    /// Provides access to the drivers of the server.
    /// </summary>
    internal class VciDriverManager : IVciDriverManager
    {
        /// <summary>
        /// Native driver manager pointer owned by this wrapper and released in Cleanup.
        /// </summary>
        unsafe global::IVciDriverManager* m_pDrvMan;

        internal unsafe VciDriverManager()
        {
            Marshal.ThrowExceptionForHR(VciServerNative.GetDriverManager(out m_pDrvMan));
        }

        /// <summary>
        /// Gets a snapshot of the currently loaded drivers.
        /// </summary>
        public unsafe IVciDriverList GetDriverList()
        {
            return (new VciDriverList(m_pDrvMan));
        }

        private unsafe void Cleanup()
        {
            if (null != m_pDrvMan)
            {
                m_pDrvMan->Release();
                m_pDrvMan = null;
            }
        }

        // IDisposable members
        protected virtual void Dispose(bool fDisposing)
        {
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
