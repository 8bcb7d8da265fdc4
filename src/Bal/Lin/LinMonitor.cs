using System;
using System.Runtime.InteropServices;
using Belrilor.Vci3.Bal.Can;

namespace Belrilor.Vci3.Bal.Lin
{
    /// LinMonitor
    /// 
    /// Representation of a socket of a LIN resource.
    /// This class encapsulates all functionality of the native object
    /// ILinMonitor.
    internal partial class LinMonitor : LinSocket, ILinMonitor
    {
        private unsafe global::ILinMonitor* m_pLinMon;
        private bool m_fExOpen;

        private void __dtor__LinMonitor()
        {
            Cleanup();
        }

        /// LinMonitor::LinMonitor
        /// 
        /// Constructor of the class LinMonitor.
        /// <param name="pBalObj">Pointer to the native BAL object</param>
        /// <param name="bPortNo">Port number</param>
        /// <param name="busTypeIndex">Index of the bus type object of the BAL.</param>
        internal unsafe LinMonitor(global::IBalObject* pBalObj, byte bPortNo, byte busTypeIndex)
            : base(pBalObj, bPortNo, busTypeIndex)
        {
            // success stays false if field setup throws. The finally then disposes the base
            // socket, which the base constructor has already opened.
            bool success = false;
            try
            {
                // Every new monitor starts with a null m_pLinMon and m_fExOpen false.
                m_pLinMon = null;
                m_fExOpen = false;
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Same order as the other sockets: Cleanup first, then base.Dispose(true) in a finally, so
        /// the base is released even if Cleanup throws.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool t)
        {
            if (t)
            {
                try
                {
                    __dtor__LinMonitor();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
