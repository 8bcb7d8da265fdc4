using System;
using System.Runtime.InteropServices;
using Belrilor.Vci3.Bal.Can;

namespace Belrilor.Vci3.Bal.Lin
{

    internal partial class LinMessageReader : ILinMessageReader
    {
        private unsafe global::IFifoReader* m_pRxFifo;

        private void __dtor__LinMessageReader()
        {
            Cleanup();
        }

        /// <summary>
        /// Cleanup runs only for an explicit Dispose; a call with t false does nothing here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool t)
        {
            if (t)
            {
                __dtor__LinMessageReader();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed only after Dispose(true) has run Cleanup.
            GC.SuppressFinalize(this);
        }
    }
}
