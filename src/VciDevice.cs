namespace Belrilor.Vci3
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Device information.
    /// </summary>
    internal partial class VciDevice : IVciDevice
    {
        /// <summary>
        /// Native device object and its info block, released in Cleanup.
        /// </summary>
        unsafe global::IVciDevice* m_pDevObj;
        unsafe _VCIDEVICEINFO*     m_psDevInf;

        internal unsafe VciDevice(global::IVciDevice* pDevObj)
        {
            m_pDevObj = pDevObj;
            m_psDevInf = (_VCIDEVICEINFO*)Marshal.AllocHGlobal(sizeof(_VCIDEVICEINFO));
            Marshal.ThrowExceptionForHR(m_pDevObj->GetDeviceInfo(m_psDevInf));
        }

        /// <summary>
        /// Gets the device's unique VCI object id.
        /// </summary>
        public unsafe long VciObjectId
        {
            get { return (m_psDevInf->VciObjectId); }
        }

        /// <summary>
        /// Gets the device class.
        /// </summary>
        public unsafe Guid DeviceClass
        {
            get { return (m_psDevInf->DeviceClass); }
        }

        /// <summary>
        /// Gets the version of the device's driver.
        /// </summary>
        public unsafe Version DriverVersion
        {
            get { return (new Version(m_psDevInf->DriverMajorVersion, m_psDevInf->DriverMinorVersion)); }
        }

        /// <summary>
        /// Gets the version of the device's hardware.
        /// </summary>
        public unsafe Version HardwareVersion
        {
            get { return (new Version(m_psDevInf->HardwareMajorVersion, m_psDevInf->HardwareMinorVersion)); }
        }

        /// <summary>
        /// Gets the unique hardware id, a string.
        /// </summary>
        public unsafe object UniqueHardwareId
        {
            get { return (new string(m_psDevInf->UniqueHardwareId)); }
        }

        /// <summary>
        /// Gets the device description.
        /// </summary>
        public unsafe string Description
        {
            get { return (new string(m_psDevInf->Description)); }
        }

        /// <summary>
        /// Gets the device manufacturer.
        /// </summary>
        public unsafe string Manufacturer
        {
            get { return (new string(m_psDevInf->Manufacturer)); }
        }

        /// <summary>
        /// Gets the bus and controller type of each of the device's controllers.
        /// </summary>
        public unsafe VciCtrlInfo[] Equipment
        {
            get
            {
                VciCtrlInfo[] aCtrlInfo = new VciCtrlInfo[m_psDevInf->BusCtrlCount];
                for (int i = 0; i < aCtrlInfo.Length; i++)
                {
                    aCtrlInfo[i].Initialize(m_psDevInf->BusCtrlTypes[i]);
                }
                return (aCtrlInfo);
            }
        }

        /// <summary>
        /// Opens the device's bus access layer.
        /// </summary>
        public unsafe Bal.IBalObject OpenBusAccessLayer()
        {
            global::IBalObject* pBalObj;
            Marshal.ThrowExceptionForHR(m_pDevObj->OpenBusAccessLayer(out pBalObj));
            return (new Bal.BalObject(pBalObj));
        }

        private unsafe void Cleanup()
        {
            if (null != m_pDevObj)
            {
                m_pDevObj->Release();
                m_pDevObj = null;
            }
            if (null != m_psDevInf)
            {
                Marshal.FreeHGlobal((IntPtr)m_psDevInf);
                m_psDevInf = null;
            }
        }

        public override string ToString()
        {
            // The object id is printed as 16 hex digits, e.g. id 0x1A gives "[000000000000001A]".
            return string.Format("[{0:X16}] {1} - {2}", (ulong)VciObjectId, Manufacturer, Description);
        }

        // IDisposable Members

        protected virtual void Dispose(bool fDisposing)
        {
            // Native pointers are released only on the explicit Dispose path.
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
