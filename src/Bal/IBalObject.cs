/*
 * Declares the bus access layer: its firmware version, its resources, and opening a socket of a
 * requested type on a port.
 */
using System;

namespace Belrilor.Vci3.Bal
{
    public interface IBalObject : IDisposable
    {
        Version FirmwareVersion { get; }
        BalResourceCollection Resources { get; }

        IBalResource OpenSocket(byte portNumber, Type socketType);
    }
}
