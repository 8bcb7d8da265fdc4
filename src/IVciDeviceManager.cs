/*
 * Declares the device manager, which returns an enumerable device list that accepts a change event
 * of either reset kind.
 */
using System;
using System.Collections;
using System.Threading;

namespace Belrilor.Vci3
{
    public interface IVciDeviceList : IEnumerable, IDisposable
    {
        void AssignEvent(ManualResetEvent changeEvent);
        void AssignEvent(AutoResetEvent changeEvent);
    }

    public interface IVciDeviceManager : IDisposable
    {
        IVciDeviceList GetDeviceList();
    }
}
