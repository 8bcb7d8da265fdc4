/*
 * Declares a VCI device: identity, versions, description and controller equipment, plus opening
 * its bus access layer, through which sockets are opened.
 */
using System;

namespace Belrilor.Vci3
{
    public interface IVciDevice : IDisposable
    {
        long VciObjectId { get; }
        Guid DeviceClass { get; }
        Version DriverVersion { get; }
        Version HardwareVersion { get; }
        object UniqueHardwareId { get; }
        string Description { get; }
        string Manufacturer { get; }
        VciCtrlInfo[] Equipment { get; }

        Bal.IBalObject OpenBusAccessLayer();
    }
}
