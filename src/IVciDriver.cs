/*
 * Declares a driver's object id, class and version.
 */
using System;

namespace Belrilor.Vci3
{
    public interface IVciDriver : IDisposable
    {
        long VciObjectId { get; }
        Guid DriverClass { get; }
        Version DriverVersion { get; }
    }
}
