/*
 * Wraps a native bus access object and exposes its ports as resources that can be opened as CAN or
 * LIN sockets. The constructor reads the device features into an unmanaged block, then builds one
 * resource per bus socket from the socket type codes. OpenSocket looks up a port's resource and
 * passes the native object, port number and per-bus-type index to a new socket wrapper chosen by
 * interface type. Cleanup releases the native object and frees the feature block, and
 * Dispose(true) calls it.
 */
namespace Belrilor.Vci3.Bal
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a bus access component.
    /// </summary>
    internal partial class BalObject : IBalObject
    {
        unsafe global::IBalObject* m_pBalObj;
        unsafe _BALFEATURES*       m_psBalInf;
        BalResourceCollection      m_pSocCol;

        internal unsafe BalObject(global::IBalObject* pBalObj)
        {
            m_pBalObj = pBalObj;
            // The feature block lives in unmanaged memory for the object's lifetime, because
            // FirmwareVersion reads it on every call.
            m_psBalInf = (_BALFEATURES*)Marshal.AllocHGlobal(sizeof(_BALFEATURES));
            Marshal.ThrowExceptionForHR(m_pBalObj->GetFeatures(m_psBalInf));

            // Each port is numbered among the ports of its own bus type.
            BalResource[] aResources = new BalResource[m_psBalInf->BusSocketCount];
            VciCtrlInfo sCtrlInfo = new VciCtrlInfo();
            for (int i = 0; i < aResources.Length; i++)
            {
                // The bus type comes from the high byte of the socket type code, and a code that
                // matches no VciBusType gives Unknown.
                sCtrlInfo.Initialize(m_psBalInf->BusSocketType[i]);
                // Counts the earlier ports with the same bus type. For sockets CAN, CAN, LIN this
                // gives indices 0, 1, 0, which BusName shows as CAN-1, CAN-2, LIN-1.
                byte bBusTypeIndex = 0;
                for (int j = 0; j < i; j++)
                {
                    if (aResources[j].BusType == sCtrlInfo.BusType)
                    {
                        bBusTypeIndex++;
                    }
                }
                // The port number is the socket's position in the feature list.
                aResources[i] = new BalResource((byte)i, sCtrlInfo.BusType, bBusTypeIndex);
            }
            m_pSocCol = new BalResourceCollection(aResources);
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        public unsafe Version FirmwareVersion
        {
            get { return (new Version(m_psBalInf->FirmwareMajorVersion, m_psBalInf->FirmwareMinorVersion)); }
        }

        /// <summary>
        /// Gets the bus resources, one for each port.
        /// </summary>
        public BalResourceCollection Resources
        {
            get { return (m_pSocCol); }
        }

        /// <summary>
        /// Opens a socket of the given interface type, such as typeof(ICanControl), on a port.
        /// </summary>
        public unsafe IBalResource OpenSocket(byte portNumber, Type socketType)
        {
            // portNumber is a byte, so only the upper bound needs checking.
            if (portNumber >= m_pSocCol.Count)
            {
                throw (new ArgumentOutOfRangeException("portNumber"));
            }
            // The collection indexer returns IBalResource, and BusTypeIndex is internal to
            // BalResource, hence the cast.
            byte bBusTypeIndex = ((BalResource)m_pSocCol[portNumber]).BusTypeIndex;

            // Types must match exactly. A null type, or any type not listed here, reaches the
            // ArgumentException at the end.
            if (socketType == typeof(Can.ICanSocket))
            {
                return (new Can.CanSocket(m_pBalObj, portNumber, bBusTypeIndex));
            }
            if (socketType == typeof(Can.ICanControl))
            {
                return (new Can.CanControl(m_pBalObj, portNumber, bBusTypeIndex));
            }
            if (socketType == typeof(Can.ICanChannel))
            {
                return (new Can.CanChannel(m_pBalObj, portNumber, bBusTypeIndex));
            }
            if (socketType == typeof(Can.ICanScheduler))
            {
                return (new Can.CanScheduler(m_pBalObj, portNumber, bBusTypeIndex));
            }
            if (socketType == typeof(Lin.ILinSocket))
            {
                return (new Lin.LinSocket(m_pBalObj, portNumber, bBusTypeIndex));
            }
            if (socketType == typeof(Lin.ILinControl))
            {
                return (new Lin.LinControl(m_pBalObj, portNumber, bBusTypeIndex));
            }
            if (socketType == typeof(Lin.ILinMonitor))
            {
                return (new Lin.LinMonitor(m_pBalObj, portNumber, bBusTypeIndex));
            }
            throw (new ArgumentException("unknown socket type", "socketType"));
        }

        private unsafe void Cleanup()
        {
            if (null != m_pBalObj)
            {
                // Each pointer is nulled after it is released or freed, so a second Cleanup does
                // nothing.
                m_pBalObj->Release();
                m_pBalObj = null;
            }
            if (null != m_psBalInf)
            {
                Marshal.FreeHGlobal((IntPtr)m_psBalInf);
                m_psBalInf = null;
            }
            m_pSocCol = null;
        }

        // IDisposable members
        protected virtual void Dispose(bool fDisposing)
        {
            // With fDisposing false nothing is released.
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
