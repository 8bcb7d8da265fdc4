// Stand-in for the native server library and its devices: what simulated CAN and LIN ports share,
// their channels (a LIN monitor is one with no transmit FIFO) and the FIFOs with their native reader
// and writer interfaces. One FIFO type serves both: its entries are a mngtCANMSG or a mngtLINMSG.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Belrilor.Vci3.Bal.Can;

internal abstract unsafe class SimPort
{
    internal readonly List<SimChannel> m_aChannels = new List<SimChannel>();
    internal readonly int m_cbEntry;
    internal bool m_fStarted;
    readonly Stopwatch m_pClock = new Stopwatch();

    protected SimPort(int cbEntry)
    {
        m_cbEntry = cbEntry;
    }

    protected void SetStarted(bool fStart)
    {
        if (fStart && !m_fStarted)
        {
            m_pClock.Restart();
        }
        m_fStarted = fStart;
    }

    /// <summary>
    /// Opens a channel or monitor; an exclusive one shuts out the others, and the reverse.
    /// </summary>
    internal int CreateChannel<T>(bool fExclusive, out T* p) where T : unmanaged
    {
        lock (Native.g_Lock)
        {
            p = null;
            if ((0 < m_aChannels.Count) && (fExclusive || m_aChannels[0].m_fExclusive))
            {
                return (Native.E_ACCESSDENIED);
            }
            SimChannel pChn = new SimChannel(this, fExclusive);
            m_aChannels.Add(pChn);
            p = Native.New<T>(pChn);
        }
        return (Native.S_OK);
    }

    /// <summary>
    /// Time-stamps a received frame in 10 us ticks from the line's start and puts it into the
    /// activated channels.
    /// </summary>
    internal void Deliver(void* pEntry)
    {
        // the time comes first in a CAN and a LIN frame alike
        *(uint*)pEntry = (uint)(m_pClock.Elapsed.Ticks / 100);
        foreach (SimChannel pChn in m_aChannels)
        {
            if (pChn.m_fActivated)
            {
                pChn.m_pRx.Put(pEntry);
            }
        }
    }

    internal virtual void Flush()
    {
    }
}

internal sealed unsafe class SimChannel : IDisposable
{
    internal readonly SimPort m_pPort;
    internal readonly bool m_fExclusive;
    internal SimFifo m_pRx;
    internal SimFifo m_pTx;
    internal bool m_fActivated;

    internal SimChannel(SimPort pPort, bool fExclusive)
    {
        m_pPort = pPort;
        m_fExclusive = fExclusive;
    }

    /// <summary>
    /// Makes the FIFOs; a transmit size of 0 makes none, as for a LIN monitor.
    /// </summary>
    internal int Initialize(ushort wRx, ushort wTx)
    {
        if (0 == wRx)
        {
            return (Native.E_INVALIDARG);
        }
        lock (Native.g_Lock)
        {
            m_fActivated = false;
            m_pRx = new SimFifo(wRx, m_pPort.m_cbEntry);
            m_pTx = (0 != wTx) ? new SimFifo(wTx, m_pPort.m_cbEntry) { m_fnSend = m_pPort.Flush } : null;
        }
        return (Native.S_OK);
    }

    internal int Activate(bool fActivate)
    {
        lock (Native.g_Lock)
        {
            if (null == m_pRx)
            {
                return (Native.E_UNEXPECTED);
            }
            m_fActivated = fActivate;
            m_pPort.Flush();
        }
        return (Native.S_OK);
    }

    internal int GetReader(out IFifoReader* p)
    {
        p = (null != m_pRx) ? Native.New<IFifoReader>(m_pRx) : null;
        return ((null != p) ? Native.S_OK : Native.E_UNEXPECTED);
    }

    public void Dispose()
    {
        m_pPort.m_aChannels.Remove(this);
    }
}

internal sealed unsafe class SimFifo
{
    readonly Queue<mngtCANMSG> m_aEntries = new Queue<mngtCANMSG>();
    internal readonly int m_cbEntry;
    internal readonly ushort m_wCapacity;
    internal ushort m_wThreshold = 1;
    internal IntPtr m_hEvent;
    internal bool m_fOverrun;

    /// <summary>
    /// Set on a transmit FIFO: the simulation takes its entries, and its event tells free room.
    /// </summary>
    internal Action m_fnSend;

    internal SimFifo(ushort wCapacity, int cbEntry)
    {
        m_wCapacity = wCapacity;
        m_cbEntry = cbEntry;
    }

    internal ushort Fill { get { return ((ushort)m_aEntries.Count); } }
    internal ushort Free { get { return ((ushort)(m_wCapacity - m_aEntries.Count)); } }
    internal byte Load { get { return ((byte)(100 * Fill / m_wCapacity)); } }

    /// <summary>
    /// Puts an entry, or drops it and flags the overrun when the FIFO is full.
    /// </summary>
    internal bool Put(void* pEntry)
    {
        if (0 == Free)
        {
            m_fOverrun = true;
            return (false);
        }
        mngtCANMSG msg;
        Buffer.MemoryCopy(pEntry, &msg, sizeof(mngtCANMSG), m_cbEntry);
        m_aEntries.Enqueue(msg);
        Signal();
        m_fnSend?.Invoke();
        return (true);
    }

    internal bool Take(void* pEntry)
    {
        mngtCANMSG msg;
        bool fResult = m_aEntries.TryDequeue(out msg);
        if (fResult)
        {
            Buffer.MemoryCopy(&msg, pEntry, m_cbEntry, m_cbEntry);
        }
        Signal();
        return (fResult);
    }

    void Signal()
    {
        if (((null != m_fnSend) ? Free : Fill) >= m_wThreshold)
        {
            Native.SetEvent(m_hEvent);
        }
    }

    internal int SetThreshold(ushort w)
    {
        lock (Native.g_Lock) { m_wThreshold = w; }
        return (Native.S_OK);
    }

    internal int AssignEvent(IntPtr hEvent)
    {
        lock (Native.g_Lock) { m_hEvent = hEvent; }
        return (Native.S_OK);
    }
}

internal unsafe struct IFifoReader
{
    IntPtr m_h;
    SimFifo Obj { get { return ((SimFifo)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public ushort GetCapacity() { return (Obj.m_wCapacity); }
    public ushort GetFillCount() { lock (Native.g_Lock) { return (Obj.Fill); } }
    public ushort GetThreshold() { return (Obj.m_wThreshold); }
    public int SetThreshold(ushort w) { return (Obj.SetThreshold(w)); }
    public int AssignEvent(IntPtr hEvent) { return (Obj.AssignEvent(hEvent)); }

    public int GetDataEntry(void* p)
    {
        return ((1 == GetDataEntries(p, 1)) ? Native.S_OK : Native.S_FALSE);
    }

    public int GetDataEntries(void* p, int count)
    {
        lock (Native.g_Lock)
        {
            int i = 0;
            while ((i < count) && Obj.Take((byte*)p + (i * Obj.m_cbEntry)))
            {
                i++;
            }
            return (i);
        }
    }
}

internal unsafe struct IFifoWriter
{
    IntPtr m_h;
    SimFifo Obj { get { return ((SimFifo)Native.Get(m_h)); } }
    public uint AddRef() { return (Native.AddRef(m_h)); }
    public uint Release() { fixed (IntPtr* p = &m_h) { return (Native.Release(p)); } }

    public ushort GetCapacity() { return (Obj.m_wCapacity); }
    public ushort GetFreeCount() { lock (Native.g_Lock) { return (Obj.Free); } }
    public ushort GetThreshold() { return (Obj.m_wThreshold); }
    public int SetThreshold(ushort w) { return (Obj.SetThreshold(w)); }
    public int AssignEvent(IntPtr hEvent) { return (Obj.AssignEvent(hEvent)); }

    public int PutDataEntry(void* p)
    {
        return ((1 == PutDataEntries(p, 1)) ? Native.S_OK : Native.E_UNEXPECTED);
    }

    public int PutDataEntries(void* p, int count)
    {
        lock (Native.g_Lock)
        {
            int i = 0;
            while ((i < count) && Obj.Put((byte*)p + (i * Obj.m_cbEntry)))
            {
                i++;
            }
            return (i);
        }
    }
}
