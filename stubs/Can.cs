// Stand-in for the native server library and its devices: the simulated CAN ports on one shared
// CAN bus, their channels and cyclic transmit schedulers, and their native interfaces.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Belrilor.Vci3.Bal.Can;

internal struct _CANCAPABILITIES
{
    public ushort wCtrlType;
    public ushort wBusCoupling;
    public uint dwFeatures;
    public uint dwClockFreq;
    public uint dwTscDivisor;
    public uint dwCmsDivisor;
    public uint dwCmsMaxTicks;
    public uint dwDtxDivisor;
    public uint dwDtxMaxTicks;
}

/// <summary>
/// A simulated CAN port. A started line hands the frames of its channels to every other started
/// line of the same bitrate, where they pass its filters into its activated channels.
/// </summary>
internal sealed unsafe class SimCanPort : SimPort
{
    static readonly List<SimCanPort> g_aBus = new List<SimCanPort>();

    internal readonly bool m_fScheduler;
    byte m_bOpMode;
    byte m_bBtr0;
    byte m_bBtr1;
    // acceptance filter and id filters, [0] for standard and [1] for extended frames
    readonly uint[] m_adwCode = new uint[2];
    readonly uint[] m_adwMask = new uint[2];
    readonly List<(uint, uint)>[] m_aIds = { new List<(uint, uint)>(), new List<(uint, uint)>() };

    internal SimCanPort(bool fScheduler) : base(sizeof(mngtCANMSG))
    {
        m_fScheduler = fScheduler;
        g_aBus.Add(this);
    }

    internal int GetCapabilities(_CANCAPABILITIES* p)
    {
        *p = default(_CANCAPABILITIES);
        p->wCtrlType = (ushort)(m_fScheduler ? CanCtrlType.SJA1000 : CanCtrlType.FLEXCAN);
        p->wBusCoupling = (ushort)CanBusCouplings.HighSpeed;
        p->dwFeatures = (uint)(CanFeatures.StdAndExt | CanFeatures.IdFilter | (m_fScheduler ? CanFeatures.Scheduler : 0));
        p->dwClockFreq = 1000000;
        p->dwTscDivisor = 10;
        p->dwCmsDivisor = m_fScheduler ? 1000u : 0u;
        p->dwCmsMaxTicks = m_fScheduler ? 0xFFFFu : 0u;
        return (Native.S_OK);
    }

    internal int GetLineStatus(mngtCANLINESTATUS* p)
    {
        lock (Native.g_Lock)
        {
            p->bOpMode = m_bOpMode;
            p->bBtReg0 = m_bBtr0;
            p->bBtReg1 = m_bBtr1;
            p->bBusLoad = 0;
            p->dwStatus = m_fStarted ? 0 : (uint)CanCtrlStatus.InInit;
        }
        return (Native.S_OK);
    }

    internal int InitLine(byte bOpMode, byte bBtr0, byte bBtr1)
    {
        lock (Native.g_Lock)
        {
            m_bOpMode = bOpMode;
            m_bBtr0 = bBtr0;
            m_bBtr1 = bBtr1;
        }
        return (Native.S_OK);
    }

    internal int SetLine(bool fStart, CanMsgInfoValue eInfo)
    {
        lock (Native.g_Lock)
        {
            SetStarted(fStart);
            if (CanMsgInfoValue.Reset == eInfo)
            {
                Array.Clear(m_adwCode);
                Array.Clear(m_adwMask);
                m_aIds[0].Clear();
                m_aIds[1].Clear();
            }
            mngtCANMSG msg = new mngtCANMSG();
            msg.uMsgInfo.bType = (byte)CanMsgFrameType.Info;
            msg.uMsgInfo.bFlags = 1;
            msg.uMsgInfo.bAccept = (byte)CanMsgAccReason.Always;
            msg.bData1 = (byte)eInfo;
            Deliver(&msg);
            Flush();
        }
        return (Native.S_OK);
    }

    internal int DetectBaud(int count, byte* pBtr0, byte* pBtr1, out int index)
    {
        lock (Native.g_Lock)
        {
            for (index = 0; index < count; index++)
            {
                foreach (SimCanPort pPort in g_aBus)
                {
                    if ((pPort != this) && pPort.m_fStarted && (pPort.m_bBtr0 == pBtr0[index]) && (pPort.m_bBtr1 == pBtr1[index]))
                    {
                        return (Native.S_OK);
                    }
                }
            }
        }
        index = -1;
        return (Native.S_FALSE);
    }

    internal int Filter(byte bSelect, uint dwCode, uint dwMask, int iOp)
    {
        if ((1 > bSelect) || (2 < bSelect))
        {
            return (Native.E_INVALIDARG);
        }
        lock (Native.g_Lock)
        {
            List<(uint, uint)> ids = m_aIds[bSelect - 1];
            switch (iOp)
            {
            case 0:
                m_adwCode[bSelect - 1] = dwCode;
                m_adwMask[bSelect - 1] = dwMask;
                break;
            case 1:
                ids.Add((dwCode, dwMask));
                break;
            default:
                ids.Remove((dwCode, dwMask));
                break;
            }
        }
        return (Native.S_OK);
    }

    /// <summary>
    /// Sends what the activated channels of a started line hold in their transmit FIFOs.
    /// </summary>
    internal override void Flush()
    {
        if (m_fStarted)
        {
            foreach (SimChannel pChn in m_aChannels)
            {
                mngtCANMSG msg;
                while (pChn.m_fActivated && pChn.m_pTx.Take(&msg))
                {
                    Send(msg);
                }
            }
        }
    }

    internal void Send(mngtCANMSG msg)
    {
        foreach (SimCanPort pPort in g_aBus)
        {
            if ((pPort != this) && pPort.m_fStarted && (pPort.m_bBtr0 == m_bBtr0) && (pPort.m_bBtr1 == m_bBtr1))
            {
                pPort.Receive(msg);
            }
        }
    }

    void Receive(mngtCANMSG msg)
    {
        int f = (0 != (msg.uMsgInfo.bFlags & 0x80)) ? 1 : 0;
        uint id = msg.dwMsgId;

        if ((id & m_adwMask[f]) == (m_adwCode[f] & m_adwMask[f]))
        {
            msg.uMsgInfo.bAccept = (byte)CanMsgAccReason.Filter1;
        }
        else if (m_aIds[f].Exists(c => (id & c.Item2) == (c.Item1 & c.Item2)))
        {
            msg.uMsgInfo.bAccept = (byte)CanMsgAccReason.Filter2;
        }
        else
        {
            return;
        }
        Deliver(&msg);
    }
}

/// <summary>
/// A simulated cyclic transmit scheduler of up to 32 messages on one port, ticking every ms.
/// </summary>
internal sealed unsafe class SimScheduler : IDisposable
{
    sealed class Entry
    {
        internal mngtCANMSG m_sMsg;
        internal ushort m_wCycle;
        internal CanCyclicTXIncMode m_eIncMode;
        internal byte m_bIndex;
        internal CanCyclicTXStatus m_eStatus;
        internal int m_iRepeat;
        internal int m_iSent;
        internal int m_iElapsed;
    }

    readonly SimCanPort m_pPort;
    readonly Entry[] m_aMsgs = new Entry[32];
    readonly Stopwatch m_pClock = Stopwatch.StartNew();
    readonly Timer m_pTimer;
    long m_lTicks;
    bool m_fSuspended;

    internal SimScheduler(SimCanPort pPort)
    {
        m_pPort = pPort;
        m_pTimer = new Timer(Tick, null, 1, 1);
    }

    void Tick(object state)
    {
        lock (Native.g_Lock)
        {
            long lNow = m_pClock.ElapsedMilliseconds;
            for (; m_lTicks < lNow; m_lTicks++)
            {
                foreach (Entry e in m_aMsgs)
                {
                    if (!m_fSuspended && m_pPort.m_fStarted && (null != e) && (CanCyclicTXStatus.Busy == e.m_eStatus) && (++e.m_iElapsed >= e.m_wCycle))
                    {
                        e.m_iElapsed = 0;
                        m_pPort.Send(e.m_sMsg);
                        Increment(e);
                        if ((0 != e.m_iRepeat) && (++e.m_iSent >= e.m_iRepeat))
                        {
                            e.m_eStatus = CanCyclicTXStatus.Done;
                        }
                    }
                }
            }
        }
    }

    static void Increment(Entry e)
    {
        fixed (byte* pData = &e.m_sMsg.bData1)
        {
            switch (e.m_eIncMode)
            {
            case CanCyclicTXIncMode.IncId:
                e.m_sMsg.dwMsgId++;
                break;
            case CanCyclicTXIncMode.Inc8:
                pData[e.m_bIndex]++;
                break;
            case CanCyclicTXIncMode.Inc16:
                if (7 > e.m_bIndex)
                {
                    (*(ushort*)(pData + e.m_bIndex))++;
                }
                break;
            }
        }
    }

    internal int Suspend(bool fSuspend)
    {
        lock (Native.g_Lock) { m_fSuspended = fSuspend; }
        return (Native.S_OK);
    }

    internal int Reset()
    {
        lock (Native.g_Lock) { Array.Clear(m_aMsgs); }
        return (Native.S_OK);
    }

    internal int GetStatus(byte* pStatus)
    {
        lock (Native.g_Lock)
        {
            for (int i = 0; i < m_aMsgs.Length; i++)
            {
                pStatus[i] = (byte)((null != m_aMsgs[i]) ? m_aMsgs[i].m_eStatus : CanCyclicTXStatus.Empty);
            }
        }
        return (Native.S_OK);
    }

    internal int AddMessage(mngtCANCYCLICTXMSG* p, out ushort handle)
    {
        lock (Native.g_Lock)
        {
            handle = (ushort)Array.IndexOf(m_aMsgs, null);
            if (0xFFFF == handle)
            {
                return (Native.E_UNEXPECTED);
            }
            Entry e = new Entry { m_wCycle = p->wCycleTime, m_eIncMode = (CanCyclicTXIncMode)p->bIncrMode, m_bIndex = p->bByteIndex };
            e.m_sMsg.dwMsgId = p->dwMsgId;
            e.m_sMsg.uMsgInfo = p->uMsgInfo;
            fixed (byte* pData = &e.m_sMsg.bData1)
            {
                *(ulong*)pData = *(ulong*)&p->bData1;
            }
            m_aMsgs[handle] = e;
        }
        return (Native.S_OK);
    }

    /// <summary>
    /// Starts (repeat count), stops (-1) or removes (-2) a message.
    /// </summary>
    internal int Control(ushort handle, int iRepeat)
    {
        lock (Native.g_Lock)
        {
            Entry e = (handle < m_aMsgs.Length) ? m_aMsgs[handle] : null;
            if (null == e)
            {
                return (Native.E_INVALIDARG);
            }
            if (-2 == iRepeat)
            {
                m_aMsgs[handle] = null;
            }
            else if (-1 == iRepeat)
            {
                e.m_eStatus = CanCyclicTXStatus.Done;
            }
            else
            {
                e.m_eStatus = CanCyclicTXStatus.Busy;
                e.m_iRepeat = iRepeat;
                e.m_iSent = 0;
                e.m_iElapsed = 0;
            }
        }
        return (Native.S_OK);
    }

    public void Dispose()
    {
        m_pTimer.Dispose();
        Array.Clear(m_aMsgs);
    }
}

internal unsafe struct ICanSocket
{
    IntPtr m_h;
    SimCanPort Obj { get { return ((SimCanPort)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int GetCapabilities(_CANCAPABILITIES* p) { return (Obj.GetCapabilities(p)); }
    public int GetLineStatus(mngtCANLINESTATUS* p) { return (Obj.GetLineStatus(p)); }
    public int CreateChannel(bool exclusive, out ICanChannel* p) { return (Obj.CreateChannel(exclusive, out p)); }
}

internal unsafe struct ICanControl
{
    IntPtr m_h;
    SimCanPort Obj { get { return ((SimCanPort)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int InitLine(byte opMode, byte btr0, byte btr1) { return (Obj.InitLine(opMode, btr0, btr1)); }
    public int ResetLine() { return (Obj.SetLine(false, CanMsgInfoValue.Reset)); }
    public int StartLine() { return (Obj.SetLine(true, CanMsgInfoValue.Start)); }
    public int StopLine() { return (Obj.SetLine(false, CanMsgInfoValue.Stop)); }

    /// <summary>
    /// Gives the index of the first table entry that another started line runs at, -1 and
    /// S_FALSE when none does.
    /// </summary>
    public int DetectBaud(ushort timeoutMs, int count, byte* btr0, byte* btr1, out int index)
    {
        return (Obj.DetectBaud(count, btr0, btr1, out index));
    }

    public int SetAccFilter(byte select, uint code, uint mask) { return (Obj.Filter(select, code, mask, 0)); }
    public int AddFilterIds(byte select, uint code, uint mask) { return (Obj.Filter(select, code, mask, 1)); }
    public int RemFilterIds(byte select, uint code, uint mask) { return (Obj.Filter(select, code, mask, 2)); }
}

internal unsafe struct ICanChannel
{
    IntPtr m_h;
    SimChannel Obj { get { return ((SimChannel)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int Initialize(ushort rx, ushort tx) { return (Obj.Initialize(rx, tx)); }
    public int Activate() { return (Obj.Activate(true)); }
    public int Deactivate() { return (Obj.Activate(false)); }
    public int GetReader(out IFifoReader* p) { return (Obj.GetReader(out p)); }

    public int GetStatus(mngtCANCHANSTATUS* p)
    {
        lock (Native.g_Lock)
        {
            if (null == Obj.m_pRx)
            {
                return (Native.E_UNEXPECTED);
            }
            ((SimCanPort)Obj.m_pPort).GetLineStatus(&p->sLineStatus);
            p->fActivated = Obj.m_fActivated ? 1 : 0;
            p->fRxOverrun = Obj.m_pRx.m_fOverrun ? 1 : 0;
            p->bRxFifoLoad = Obj.m_pRx.Load;
            p->bTxFifoLoad = Obj.m_pTx.Load;
        }
        return (Native.S_OK);
    }

    public int GetWriter(out IFifoWriter* p)
    {
        p = (null != Obj.m_pTx) ? Native.New<IFifoWriter>(Obj.m_pTx) : null;
        return ((null != p) ? Native.S_OK : Native.E_UNEXPECTED);
    }
}

internal unsafe struct ICanScheduler
{
    IntPtr m_h;
    SimScheduler Obj { get { return ((SimScheduler)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public int Suspend() { return (Obj.Suspend(true)); }
    public int Resume() { return (Obj.Suspend(false)); }
    public int Reset() { return (Obj.Reset()); }
    public int GetStatus(byte* status32) { return (Obj.GetStatus(status32)); }
    public int AddMessage(mngtCANCYCLICTXMSG* p, out ushort handle) { return (Obj.AddMessage(p, out handle)); }
    public int RemMessage(ushort handle) { return (Obj.Control(handle, -2)); }
    public int StopMessage(ushort handle) { return (Obj.Control(handle, -1)); }
    public int StartMessage(ushort handle, ushort repeat) { return (Obj.Control(handle, repeat)); }
}
