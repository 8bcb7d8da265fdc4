// Stand-in for the native server library and its devices: the reference counting that every
// native interface shares, the HRESULT codes, and the one lock that the simulated buses take.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// The reference count of one native interface pointer and the stand-in object it reaches.
/// </summary>
internal sealed class NativeRef
{
    internal int m_cRef = 1;
    internal object m_pObj;
}

internal static unsafe class Native
{
    internal const int S_OK = 0;
    internal const int S_FALSE = 1;
    internal const int E_NOTIMPL = unchecked((int)0x80004001);
    internal const int E_UNEXPECTED = unchecked((int)0x8000FFFF);
    internal const int E_ACCESSDENIED = unchecked((int)0x80070005);
    internal const int E_INVALIDARG = unchecked((int)0x80070057);

    /// <summary>
    /// Guards every simulated device, port, FIFO and bus.
    /// </summary>
    internal static readonly object g_Lock = new object();

    /// <summary>
    /// Allocates a native interface of type T in unmanaged memory, holding one reference to obj.
    /// </summary>
    internal static T* New<T>(object obj) where T : unmanaged
    {
        IntPtr* p = (IntPtr*)Marshal.AllocHGlobal(sizeof(IntPtr));
        *p = GCHandle.ToIntPtr(GCHandle.Alloc(new NativeRef { m_pObj = obj }));
        return ((T*)p);
    }

    internal static object Get(IntPtr h)
    {
        return (((NativeRef)GCHandle.FromIntPtr(h).Target).m_pObj);
    }

    internal static uint AddRef(IntPtr h)
    {
        return ((uint)Interlocked.Increment(ref ((NativeRef)GCHandle.FromIntPtr(h).Target).m_cRef));
    }

    /// <summary>
    /// Drops one reference; the last one frees the handle and the memory and disposes the
    /// stand-in object where it is disposable.
    /// </summary>
    internal static uint Release(IntPtr* p)
    {
        GCHandle h = GCHandle.FromIntPtr(*p);
        NativeRef r = (NativeRef)h.Target;
        int cRef = Interlocked.Decrement(ref r.m_cRef);
        if (0 == cRef)
        {
            h.Free();
            Marshal.FreeHGlobal((IntPtr)p);
            lock (g_Lock)
            {
                (r.m_pObj as IDisposable)?.Dispose();
            }
        }
        return ((uint)cRef);
    }

    /// <summary>
    /// Sets the event whose handle a wrapper assigned.
    /// </summary>
    internal static void SetEvent(IntPtr hEvent)
    {
        if (IntPtr.Zero != hEvent)
        {
            EventWaitHandle ev = new EventWaitHandle(false, EventResetMode.ManualReset);
            ev.SafeWaitHandle = new SafeWaitHandle(hEvent, false);
            ev.Set();
        }
    }

    internal static void Copy(string s, char* pDst, int cMax)
    {
        int i = 0;
        for (; (i < s.Length) && (i < cMax - 1); i++)
        {
            pDst[i] = s[i];
        }
        pDst[i] = '\0';
    }
}
