/*
 * Declares what every bus socket reports: its port number, bus type and bus name.
 */
using System;

namespace Belrilor.Vci3.Bal
{
    public interface IBalResource : IDisposable
    {
        byte BusPort { get; }
        VciBusType BusType { get; }
        string BusName { get; }
    }
}
