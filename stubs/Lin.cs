// Stand-in for the native server library and its devices: the simulated LIN ports on one shared
// LIN bus, their monitors and their native interfaces.
using System;
using System.Collections.Generic;
using Belrilor.Vci3.Bal.Lin;

internal struct _LINCAPABILITIES
{
    public uint dwFeatures;
    public uint dwClockFreq;
    public uint dwTscDivisor;
}

/// <summary>
/// A simulated LIN port. A started master puts frames on the bus; every activated monitor of a
/// started line receives them.
/// </summary>
internal sealed unsafe class SimLinPort : SimPort
{
    static readonly List<SimLinPort> g_aBus = new List<SimLinPort>();

    byte m_bOpMode;
    ushort m_wBitrate;
    readonly Dictionary<byte, mngtLINMSG> m_aResponses = new Dictionary<byte, mngtLINMSG>();

    internal SimLinPort() : base(sizeof(mngtLINMSG))
    {
        g_aBus.Add(this);
    }

    internal int GetCapabilities(_LINCAPABILITIES* p)
    {
        p->dwFeatures = (uint)LinFeatures.Master;
        p->dwClockFreq = 1000000;
        p->dwTscDivisor = 10;
        return (Native.S_OK);
    }

    internal int GetLineStatus(mngtLINLINESTATUS* p)
    {
        lock (Native.g_Lock)
        {
            p->bOpMode = m_bOpMode;
            p->bReserved = 0;
            p->wBitrate = m_wBitrate;
            p->dwStatus = m_fStarted ? 0 : (uint)LinCtrlStatus.InInit;
        }
        return (Native.S_OK);
    }

    internal int InitLine(byte bOpMode, ushort wBitrate)
    {
        lock (Native.g_Lock)
        {
            m_bOpMode = bOpMode;
            m_wBitrate = wBitrate;
        }
        return (Native.S_OK);
    }

    internal int SetLine(bool fStart, LinMsgInfoValue eInfo)
    {
        lock (Native.g_Lock)
        {
            SetStarted(fStart);
            if (LinMsgInfoValue.Reset == eInfo)
            {
                m_aResponses.Clear();
            }
            mngtLINMSG msg = new mngtLINMSG();
            msg.uMsgInfo.bType = (byte)LinMessageType.Info;
            msg.uMsgInfo.bDlen = 1;
            msg.bData1 = (byte)eInfo;
            Deliver(&msg);
        }
        return (Native.S_OK);
    }

    /// <summary>
    /// Keeps the response for a PID, or sends a frame from a started master: its own data, else
    /// the response that a started port keeps for its PID, else an Error frame.
    /// </summary>
    internal int WriteMessage(bool fSend, mngtLINMSG* p)
    {
        lock (Native.g_Lock)
        {
            if (!fSend)
            {
                m_aResponses[p->uMsgInfo.bPid] = *p;
                return (Native.S_OK);
            }
            if (!m_fStarted || (0 == (m_bOpMode & (byte)LinOperatingModes.Master)))
            {
                return (Native.E_ACCESSDENIED);
            }
            mngtLINMSG msg = *p;
            byte bPid = msg.uMsgInfo.bPid;
            if (0 == msg.uMsgInfo.bDlen)
            {
                SimLinPort pPort = g_aBus.Find(q => q.m_fStarted && q.m_aResponses.ContainsKey(bPid));
                if (null != pPort)
                {
                    msg = pPort.m_aResponses[bPid];
                }
                else
                {
                    msg.uMsgInfo.bType = (byte)LinMessageType.Error;
                    msg.bData1 = (byte)LinMsgError.SlaveNoResponse;
                }
            }
            foreach (SimLinPort pPort in g_aBus)
            {
                if (pPort.m_fStarted)
                {
                    mngtLINMSG sFrame = msg;
                    pPort.Deliver(&sFrame);
                }
            }
        }
        return (Native.S_OK);
    }
}

internal unsafe struct ILinSocket
{
    IntPtr m_h;
    SimLinPort Obj { get { return ((SimLinPort)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int GetCapabilities(_LINCAPABILITIES* p) { return (Obj.GetCapabilities(p)); }
    public int GetLineStatus(mngtLINLINESTATUS* p) { return (Obj.GetLineStatus(p)); }
    public int CreateMonitor(bool exclusive, out ILinMonitor* p) { return (Obj.CreateChannel(exclusive, out p)); }
}

internal unsafe struct ILinControl
{
    IntPtr m_h;
    SimLinPort Obj { get { return ((SimLinPort)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int InitLine(byte opMode, ushort bitrate) { return (Obj.InitLine(opMode, bitrate)); }
    public int ResetLine() { return (Obj.SetLine(false, LinMsgInfoValue.Reset)); }
    public int StartLine() { return (Obj.SetLine(true, LinMsgInfoValue.Start)); }
    public int StopLine() { return (Obj.SetLine(false, LinMsgInfoValue.Stop)); }
    public int WriteMessage(bool send, mngtLINMSG* p) { return (Obj.WriteMessage(send, p)); }
}

internal unsafe struct ILinMonitor
{
    IntPtr m_h;
    SimChannel Obj { get { return ((SimChannel)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int Initialize(ushort rx) { return (Obj.Initialize(rx, 0)); }
    public int Activate() { return (Obj.Activate(true)); }
    public int Deactivate() { return (Obj.Activate(false)); }
    public int GetReader(out IFifoReader* p) { return (Obj.GetReader(out p)); }

    public int GetStatus(mngtLINMONITORSTATUS* p)
    {
        lock (Native.g_Lock)
        {
            if (null == Obj.m_pRx)
            {
                return (Native.E_UNEXPECTED);
            }
            ((SimLinPort)Obj.m_pPort).GetLineStatus(&p->sLineStatus);
            p->fActivated = Obj.m_fActivated ? 1 : 0;
            p->fRxOverrun = Obj.m_pRx.m_fOverrun ? 1 : 0;
            p->bRxFifoLoad = Obj.m_pRx.Load;
        }
        return (Native.S_OK);
    }
}
