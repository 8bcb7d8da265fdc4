namespace Belrilor.Vci3
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Driver information.
    /// </summary>
    internal class VciDriver : IVciDriver
    {
        /// <summary>
        /// Native info block, freed in Cleanup.
        /// </summary>
        unsafe _VCIDRIVERINFO* m_psDrvInf;

        internal unsafe VciDriver(_VCIDRIVERINFO* psDrvInf)
        {
            m_psDrvInf = psDrvInf;
        }

        /// <summary>
        /// Gets the driver's unique VCI object id.
        /// </summary>
        public unsafe long VciObjectId
        {
            get { return (m_psDrvInf->VciObjectId); }
        }

        /// <summary>
        /// Gets the driver class.
        /// </summary>
        public unsafe Guid DriverClass
        {
            get { return (m_psDrvInf->DriverClass); }
        }

        /// <summary>
        /// Gets the driver version.
        /// </summary>
        public unsafe Version DriverVersion
        {
            get { return (new Version(m_psDrvInf->MajorVersion, m_psDrvInf->MinorVersion)); }
        }

        private unsafe void Cleanup()
        {
            if (null != m_psDrvInf)
            {
                Marshal.FreeHGlobal((IntPtr)m_psDrvInf);
                m_psDrvInf = null;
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
