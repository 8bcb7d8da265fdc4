/*
 * Checks what the simulated server reports for drivers, devices, their controllers and their bus
 * access layers, and how socket opening rejects bad requests. Most tests open a Bus in a using
 * block and read objects through it. The plug test instead goes straight to the server managers.
 * It unplugs device 1 and plugs it back in a finally block, so the other tests still find two
 * devices whatever the order they run in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belrilor.Vci3.Bal;
using Belrilor.Vci3.Bal.Can;
using Xunit;

namespace Belrilor.Vci3.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// Casts each element of a non-generic enumerable to T and copies the result into a list;
        /// an element that is not a T throws InvalidCastException.
        /// </summary>
        static List<T> List<T>(System.Collections.IEnumerable list)
        {
            return (list.Cast<T>().ToList());
        }

        [Fact]
        public void DriversAreListed()
        {
            using (IVciDriverManager manager = VciServer.GetDriverManager())
            using (IVciDriverList list = manager.GetDriverList())
            {
                List<IVciDriver> drivers = List<IVciDriver>(list);
                // The server is expected to list exactly two drivers with different object ids,
                // and the second reports version 3.2.
                Assert.Equal(2, drivers.Count);
                Assert.NotEqual(drivers[0].VciObjectId, drivers[1].VciObjectId);
                Assert.Equal(new Version(3, 2), drivers[1].DriverVersion);
                Assert.NotEqual(Guid.Empty, drivers[0].DriverClass);
                // The using blocks dispose only the manager and the list, so each driver read from
                // the list is disposed here.
                drivers.ForEach(d => d.Dispose());
            }
        }

        [Fact]
        public void DevicesAreListedWithTheirProperties()
        {
            using (Bus bus = new Bus())
            {
                IVciDevice device = bus.Device(1);
                Assert.Equal("Simulated Devices", device.Manufacturer);
                Assert.Equal("CAN/LIN interface", device.Description);
                Assert.Equal("HW000001", device.UniqueHardwareId);
                Assert.Equal(new Version(1, 1), device.HardwareVersion);
                // The expected string shows object id 1 as sixteen zero-padded digits in brackets,
                // followed by the manufacturer and the description.
                Assert.Equal("[0000000000000001] Simulated Devices - CAN/LIN interface", device.ToString());

                VciCtrlInfo[] equipment = device.Equipment;
                Assert.Equal(3, equipment.Length);
                Assert.Equal(VciBusType.Can, equipment[1].BusType);
                Assert.Equal(CanCtrlType.SJA1000, equipment[1].ControllerType);
                Assert.Equal(VciBusType.Lin, equipment[2].BusType);
                // The LIN controller at index 2 has no CAN controller type, so ControllerType is
                // null there rather than a default enum value.
                Assert.Null(equipment[2].ControllerType);
                // Single both checks that device 2 has exactly one controller and reads it.
                Assert.Equal(CanCtrlType.FLEXCAN, bus.Device(2).Equipment.Single().ControllerType);
            }
        }

        [Fact]
        public void UnpluggingAndPluggingSetsTheListsEvents()
        {
            using (AutoResetEvent deviceEvent = new AutoResetEvent(false))
            using (ManualResetEvent driverEvent = new ManualResetEvent(false))
            using (IVciDeviceList devices = VciServer.GetDeviceManager().GetDeviceList())
            using (IVciDriverList drivers = VciServer.GetDriverManager().GetDriverList())
            {
                // The events are assigned before any plug change so that the unplug below is what
                // sets them.
                devices.AssignEvent(deviceEvent);
                drivers.AssignEvent(driverEvent);
                try
                {
                    VciServerNative.PlugDevice(1, false);
                    Assert.True(deviceEvent.WaitOne(0));
                    Assert.True(driverEvent.WaitOne(0));
                    // With device 1 unplugged, only the device with object id 2 and a single
                    // driver remain in the already open lists.
                    Assert.Equal(2, List<IVciDevice>(devices).Single().VciObjectId);
                    Assert.Single(List<IVciDriver>(drivers));
                }
                finally
                {
                    // Runs even when an assertion above fails, so device 1 is back for every later
                    // test.
                    VciServerNative.PlugDevice(1, true);
                }
                Assert.True(deviceEvent.WaitOne(0));
                Assert.Equal(2, List<IVciDevice>(devices).Count);
            }
        }

        [Fact]
        public void BusAccessLayerNamesItsResources()
        {
            using (Bus bus = new Bus())
            {
                IBalObject bal = bus.Bal(1);
                Assert.Equal(new Version(2, 4), bal.FirmwareVersion);
                Assert.Equal(new[] { "CAN-1", "CAN-2", "LIN-1" }, List<IBalResource>(bal.Resources).Select(r => r.BusName));
                Assert.Equal(VciBusType.Lin, bal.Resources[2].BusType);
                // The LIN resource sits at index 2 of the resource list and reports BusPort 2.
                Assert.Equal(2, bal.Resources[2].BusPort);
                Assert.Equal("CAN-1", bus.Bal(2).Resources[0].BusName);
            }
        }

        [Fact]
        public void OpenSocketRefusesUnknownTypesAndPorts()
        {
            using (Bus bus = new Bus())
            {
                IBalObject bal = bus.Bal(1);
                // A type that is not a socket interface is rejected as an argument, whatever the
                // port.
                Assert.Throws<ArgumentException>(() => bal.OpenSocket(0, typeof(IDisposable)));
                // Device 1 has resources only on ports 0 to 2, so port 3 is out of range.
                Assert.Throws<ArgumentOutOfRangeException>(() => bal.OpenSocket(3, typeof(ICanSocket)));
                // a CAN socket on the LIN port is refused by the server
                Assert.Throws<ArgumentException>(() => bal.OpenSocket(2, typeof(ICanSocket)));
            }
        }
    }
}
