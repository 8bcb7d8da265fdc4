namespace Belrilor.Vci3
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// Snapshot of currently loaded drivers.
    /// </summary>
    internal class VciDriverList : IVciDriverList
    {
        /// <summary>
        /// Native manager and enumerator pointers owned by this snapshot and released in Cleanup.
        /// </summary>
        unsafe global::IVciDriverManager* m_pDrvMan;
        unsafe IVciEnumDriver*    m_pEnuDrv;

        internal unsafe VciDriverList(global::IVciDriverManager* pDrvMan)
        {
            m_pDrvMan = pDrvMan;
            m_pDrvMan->AddRef();
            Marshal.ThrowExceptionForHR(m_pDrvMan->EnumDrivers(out m_pEnuDrv));
        }

        /// <summary>
        /// Returns an enumerator over the drivers, each a new <see cref="IVciDriver"/>.
        /// </summary>
        public unsafe IEnumerator GetEnumerator()
        {
            ArrayList aDrivers = new ArrayList();
            IVciEnumDriver* pEnuDrv;
            Marshal.ThrowExceptionForHR(m_pDrvMan->EnumDrivers(out pEnuDrv));
            try
            {
                int hr;
                do
                {
                    _VCIDRIVERINFO* psDrvInf = (_VCIDRIVERINFO*)Marshal.AllocHGlobal(sizeof(_VCIDRIVERINFO));
                    hr = pEnuDrv->Next(psDrvInf);
                    if (0 == hr)
                    {
                        aDrivers.Add(new VciDriver(psDrvInf));
                    }
                    else
                    {
                        Marshal.FreeHGlobal((IntPtr)psDrvInf);
                    }
                }
                while (0 == hr);
                Marshal.ThrowExceptionForHR(hr);
            }
            finally
            {
                pEnuDrv->Release();
            }
            return (aDrivers.GetEnumerator());
        }

        /// <summary>
        /// Assigns an event that is set when a driver comes or goes with its device.
        /// </summary>
        public unsafe void AssignEvent(ManualResetEvent changeEvent)
        {
            Marshal.ThrowExceptionForHR(m_pEnuDrv->AssignEvent(changeEvent.SafeWaitHandle.DangerousGetHandle()));
        }

        /// <summary>
        /// Assigns an event that is set when a driver comes or goes with its device.
        /// </summary>
        public unsafe void AssignEvent(AutoResetEvent changeEvent)
        {
            Marshal.ThrowExceptionForHR(m_pEnuDrv->AssignEvent(changeEvent.SafeWaitHandle.DangerousGetHandle()));
        }

        private unsafe void Cleanup()
        {
            if (null != m_pEnuDrv)
            {
                m_pEnuDrv->Release();
                m_pEnuDrv = null;
            }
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
