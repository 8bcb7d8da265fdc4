// Stand-in for the native server library and its devices: the server functions, the device and
// driver managers and enumerators, the simulated devices and their bus access layer (BAL).
using System;
using System.Collections.Generic;

internal unsafe struct _VCIDEVICEINFO
{
    public long VciObjectId;
    public Guid DeviceClass;
    public ushort DriverMajorVersion;
    public ushort DriverMinorVersion;
    public ushort HardwareMajorVersion;
    public ushort HardwareMinorVersion;
    public fixed char UniqueHardwareId[16];
    public fixed char Description[64];
    public fixed char Manufacturer[64];
    public int BusCtrlCount;
    public fixed ushort BusCtrlTypes[8];
}

internal struct _VCIDRIVERINFO
{
    public long VciObjectId;
    public Guid DriverClass;
    public ushort MajorVersion;
    public ushort MinorVersion;
}

internal unsafe struct _BALFEATURES
{
    public ushort FirmwareMajorVersion;
    public ushort FirmwareMinorVersion;
    public int BusSocketCount;
    public fixed ushort BusSocketType[8];
}

/// <summary>
/// The server functions of the native library, and the call that unplugs or plugs a simulated
/// device again.
/// </summary>
public static unsafe class VciServerNative
{
    static SimDevice[] g_aDevices;
    internal static readonly List<SimEnum> g_aEnums = new List<SimEnum>();

    internal static int Initialize()
    {
        lock (Native.g_Lock)
        {
            if (null == g_aDevices)
            {
                g_aDevices = new SimDevice[]
                {
                    new SimDevice(1, "CAN/LIN interface", new ushort[] { 0x0105, 0x0105, 0x0200 }),
                    new SimDevice(2, "CAN interface", new ushort[] { 0x0109 }),
                };
            }
        }
        return (Native.S_OK);
    }

    internal static int GetDeviceManager(out IVciDeviceManager* p)
    {
        p = Native.New<IVciDeviceManager>(null);
        return (Native.S_OK);
    }

    internal static int GetDriverManager(out IVciDriverManager* p)
    {
        p = Native.New<IVciDriverManager>(null);
        return (Native.S_OK);
    }

    /// <summary>
    /// Unplugs (false) or plugs (true) simulated device 1 or 2 and sets the events assigned to the
    /// device and driver lists.
    /// </summary>
    public static void PlugDevice(int device, bool plugged)
    {
        Initialize();
        lock (Native.g_Lock)
        {
            g_aDevices[device - 1].m_fPlugged = plugged;
            foreach (SimEnum e in g_aEnums)
            {
                Native.SetEvent(e.m_hEvent);
            }
        }
    }

    internal static List<SimDevice> Plugged()
    {
        return (new List<SimDevice>(Array.FindAll(g_aDevices, d => d.m_fPlugged)));
    }
}

/// <summary>
/// A simulated device: its info, its driver entry and its ports.
/// </summary>
internal sealed unsafe class SimDevice
{
    internal readonly int m_iNo;
    internal readonly string m_strDesc;
    internal readonly ushort[] m_awCodes;
    internal readonly object[] m_aPorts;
    internal bool m_fPlugged = true;

    internal SimDevice(int iNo, string strDesc, ushort[] awCodes)
    {
        m_iNo = iNo;
        m_strDesc = strDesc;
        m_awCodes = awCodes;
        m_aPorts = new object[awCodes.Length];
        for (int i = 0; i < awCodes.Length; i++)
        {
            m_aPorts[i] = (0x02 == (awCodes[i] >> 8)) ? new SimLinPort() : new SimCanPort(0x05 == (byte)awCodes[i]);
        }
    }

    internal void GetInfo(_VCIDEVICEINFO* p)
    {
        *p = default(_VCIDEVICEINFO);
        p->VciObjectId = m_iNo;
        p->DeviceClass = new Guid("5b4c7e1a-3f08-4d2b-9a61-0c2d8e7f4a10");
        p->DriverMajorVersion = 3;
        p->DriverMinorVersion = (ushort)m_iNo;
        p->HardwareMajorVersion = 1;
        p->HardwareMinorVersion = (ushort)m_iNo;
        Native.Copy("HW00000" + m_iNo, p->UniqueHardwareId, 16);
        Native.Copy(m_strDesc, p->Description, 64);
        Native.Copy("Simulated Devices", p->Manufacturer, 64);
        p->BusCtrlCount = m_awCodes.Length;
        for (int i = 0; i < m_awCodes.Length; i++)
        {
            p->BusCtrlTypes[i] = m_awCodes[i];
        }
    }

    internal void GetDriverInfo(_VCIDRIVERINFO* p)
    {
        p->VciObjectId = 0x100 + m_iNo;
        p->DriverClass = new Guid("9e1d2c3b-6a47-4f80-b5c9-21d7e0a3f6b2");
        p->MajorVersion = 3;
        p->MinorVersion = (ushort)m_iNo;
    }

    internal T Port<T>(byte bPort) where T : class
    {
        return ((bPort < m_aPorts.Length) ? (m_aPorts[bPort] as T) : null);
    }
}

/// <summary>
/// A device or driver enumeration over the plugged devices, with the event it was assigned.
/// </summary>
internal sealed class SimEnum : IDisposable
{
    internal int m_iPos;
    internal IntPtr m_hEvent;

    internal SimDevice Next()
    {
        lock (Native.g_Lock)
        {
            List<SimDevice> devs = VciServerNative.Plugged();
            return ((m_iPos < devs.Count) ? devs[m_iPos++] : null);
        }
    }

    internal int Assign(IntPtr hEvent)
    {
        lock (Native.g_Lock)
        {
            m_hEvent = hEvent;
            VciServerNative.g_aEnums.Remove(this);
            VciServerNative.g_aEnums.Add(this);
        }
        return (Native.S_OK);
    }

    public void Dispose()
    {
        VciServerNative.g_aEnums.Remove(this);
    }
}

internal unsafe struct IVciDeviceManager
{
    IntPtr m_h;
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int EnumDevices(out IVciEnumDevice* p)
    {
        p = Native.New<IVciEnumDevice>(new SimEnum());
        return (Native.S_OK);
    }
}

internal unsafe struct IVciDriverManager
{
    IntPtr m_h;
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int EnumDrivers(out IVciEnumDriver* p)
    {
        p = Native.New<IVciEnumDriver>(new SimEnum());
        return (Native.S_OK);
    }
}

internal unsafe struct IVciEnumDevice
{
    IntPtr m_h;
    SimEnum Obj { get { return ((SimEnum)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int Next(out IVciDevice* p)
    {
        SimDevice dev = Obj.Next();
        p = (null != dev) ? Native.New<IVciDevice>(dev) : null;
        return ((null != dev) ? Native.S_OK : Native.S_FALSE);
    }

    public int Reset() { Obj.m_iPos = 0; return (Native.S_OK); }
    public int AssignEvent(IntPtr hEvent) { return (Obj.Assign(hEvent)); }
}

internal unsafe struct IVciEnumDriver
{
    IntPtr m_h;
    SimEnum Obj { get { return ((SimEnum)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int Next(_VCIDRIVERINFO* pInfo)
    {
        SimDevice dev = Obj.Next();
        dev?.GetDriverInfo(pInfo);
        return ((null != dev) ? Native.S_OK : Native.S_FALSE);
    }

    public int Reset() { Obj.m_iPos = 0; return (Native.S_OK); }
    public int AssignEvent(IntPtr hEvent) { return (Obj.Assign(hEvent)); }
}

internal unsafe struct IVciDevice
{
    IntPtr m_h;
    SimDevice Obj { get { return ((SimDevice)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int GetDeviceInfo(_VCIDEVICEINFO* pInfo) { Obj.GetInfo(pInfo); return (Native.S_OK); }

    public int OpenBusAccessLayer(out IBalObject* p)
    {
        p = Obj.m_fPlugged ? Native.New<IBalObject>(Obj) : null;
        return (Obj.m_fPlugged ? Native.S_OK : Native.E_ACCESSDENIED);
    }
}

internal unsafe struct IBalObject
{
    IntPtr m_h;
    SimDevice Obj { get { return ((SimDevice)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int GetFeatures(_BALFEATURES* pInfo)
    {
        pInfo->FirmwareMajorVersion = 2;
        pInfo->FirmwareMinorVersion = 4;
        pInfo->BusSocketCount = Obj.m_awCodes.Length;
        for (int i = 0; i < Obj.m_awCodes.Length; i++)
        {
            pInfo->BusSocketType[i] = Obj.m_awCodes[i];
        }
        return (Native.S_OK);
    }

    public int OpenSocket(byte port, out ICanSocket* p) { return (Open(Obj.Port<SimCanPort>(port), out p)); }
    public int OpenSocket(byte port, out ICanControl* p) { return (Open(Obj.Port<SimCanPort>(port), out p)); }
    public int OpenSocket(byte port, out ILinSocket* p) { return (Open(Obj.Port<SimLinPort>(port), out p)); }
    public int OpenSocket(byte port, out ILinControl* p) { return (Open(Obj.Port<SimLinPort>(port), out p)); }

    public int OpenSocket(byte port, out ICanScheduler* p)
    {
        SimCanPort pCan = Obj.Port<SimCanPort>(port);
        if ((null != pCan) && !pCan.m_fScheduler)
        {
            p = null;
            return (Native.E_NOTIMPL);
        }
        return (Open((null != pCan) ? new SimScheduler(pCan) : null, out p));
    }

    static int Open<T>(object obj, out T* p) where T : unmanaged
    {
        p = (null != obj) ? Native.New<T>(obj) : null;
        return ((null != obj) ? Native.S_OK : Native.E_INVALIDARG);
    }
}
