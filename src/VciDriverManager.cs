using System;
using System.Collections;
using System.Threading;

namespace Belrilor.Vci3
{
    /// <summary>
    /// The list is disposable as well as enumerable, so it is released once enumeration is done.
    /// </summary>
    public interface IVciDriverList : IEnumerable, IDisposable
    {
        void AssignEvent(ManualResetEvent changeEvent);
        void AssignEvent(AutoResetEvent changeEvent);
    }

    public interface IVciDriverManager : IDisposable
    {
        IVciDriverList GetDriverList();
    }
}
