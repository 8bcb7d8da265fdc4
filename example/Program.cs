// Lists the drivers and devices, sends CAN frames from CAN-1 to CAN-2 of the first device, runs a
// cyclic message, and has a LIN master send a frame that a monitor reads.
using System;
using System.Threading;
using Belrilor.Vci3;
using Belrilor.Vci3.Bal;
using Belrilor.Vci3.Bal.Can;
using Belrilor.Vci3.Bal.Lin;

// Stays null until the device loop keeps the first listed device; it is declared out here so that
// the device outlives the device list's using block.
IVciDevice device = null;

using (IVciDriverManager driverManager = VciServer.GetDriverManager())
using (IVciDriverList drivers = driverManager.GetDriverList())
{
    foreach (IVciDriver driver in drivers)
    {
        Console.WriteLine($"driver {driver.VciObjectId} {driver.DriverClass} {driver.DriverVersion}");
        // Each driver from the list owns a native info block that the list's enumerator allocated
        // for it, and Dispose frees that block, so every driver is disposed as soon as it has been
        // printed.
        driver.Dispose();
    }
}

using (IVciDeviceManager deviceManager = VciServer.GetDeviceManager())
using (IVciDeviceList devices = deviceManager.GetDeviceList())
{
    foreach (IVciDevice each in devices)
    {
        Console.WriteLine(each);
        foreach (VciCtrlInfo info in each.Equipment)
        {
            Console.WriteLine($"  {info.BusType} {info.ControllerType}");
        }
        // Only the first device is kept for the rest of the program; every other device is
        // disposed as soon as it has been printed.
        if (null == device)
        {
            device = each;
        }
        else
        {
            each.Dispose();
        }
    }
}

// When this block ends, the using declarations inside it are disposed first, in reverse order,
// then the bus access layer, and last the device.
using (device)
using (IBalObject bal = device.OpenBusAccessLayer())
{
    Console.WriteLine($"firmware {bal.FirmwareVersion}");
    foreach (IBalResource resource in bal.Resources)
    {
        Console.WriteLine($"  port {resource.BusPort}: {resource.BusName}");
    }

    // Both controllers get the same register pair, because two CAN lines must run at one bitrate
    // to exchange frames.
    CanBitrate bitrate = new CanBitrate(0x03, 0x1C);
    using ICanControl control1 = (ICanControl)bal.OpenSocket(0, typeof(ICanControl));
    using ICanControl control2 = (ICanControl)bal.OpenSocket(1, typeof(ICanControl));
    using ICanChannel channel1 = (ICanChannel)bal.OpenSocket(0, typeof(ICanChannel));
    using ICanChannel channel2 = (ICanChannel)bal.OpenSocket(1, typeof(ICanChannel));
    control1.InitLine(CanOperatingModes.Standard | CanOperatingModes.Extended, bitrate);
    control2.InitLine(CanOperatingModes.Standard | CanOperatingModes.Extended, bitrate);
    channel1.Initialize(16, 16, false);
    channel2.Initialize(16, 16, false);
    // The channels are activated and the lines started before anything is sent, so the receiving
    // side is ready when the first frame goes out.
    channel1.Activate();
    channel2.Activate();
    control1.StartLine();
    control2.StartLine();

    using ICanMessageWriter writer = channel1.GetMessageWriter();
    using ICanMessageReader reader = channel2.GetMessageReader();
    for (byte i = 0; i < 3; i++)
    {
        // For i = 0, 1 and 2 this sends identifiers 0x100, 0x101 and 0x102, each with two data
        // bytes: i, then 0xAB.
        CanMessage msg = new CanMessage();
        msg.Identifier = 0x100u + i;
        msg.DataLength = 2;
        msg[0] = i;
        msg[1] = 0xAB;
        writer.SendMessage(msg);
    }

    using (ICanScheduler scheduler = (ICanScheduler)bal.OpenSocket(0, typeof(ICanScheduler)))
    using (CanCyclicTXMsg cyclic = new CanCyclicTXMsg())
    {
        cyclic.Identifier = 0x200;
        cyclic.DataLength = 1;
        cyclic.CycleTicks = 10;
        cyclic.AutoIncrementMode = CanCyclicTXIncMode.Inc8;
        // The message is added to the scheduler before it is started; after the sleep,
        // UpdateStatus runs before Status is read, so the printed status is the refreshed one.
        scheduler.AddMessage(cyclic);
        cyclic.Start(3);
        Thread.Sleep(100);
        scheduler.UpdateStatus();
        Console.WriteLine($"cyclic message {cyclic.Status}");
    }

    CanMessage received;
    // Reads until ReadMessage returns false, which empties whatever the receive side holds at that
    // moment.
    while (reader.ReadMessage(out received))
    {
        Console.WriteLine($"CAN-2 read {received}");
    }
    control1.ResetLine();
    control2.ResetLine();

    using ILinControl linControl = (ILinControl)bal.OpenSocket(2, typeof(ILinControl));
    using ILinMonitor monitor = (ILinMonitor)bal.OpenSocket(2, typeof(ILinMonitor));
    linControl.InitLine(new LinInitLine { OperatingMode = LinOperatingModes.Master, Bitrate = new LinBitrate(19200) });
    linControl.StartLine();
    monitor.Initialize(16, false);
    // The monitor is activated and its reader is taken before the master writes, so the written
    // frame can reach the monitor's receive FIFO.
    monitor.Activate();
    using ILinMessageReader linReader = monitor.GetMessageReader();
    LinMessage frame = new LinMessage();
    frame.ProtId = 0x10;
    frame.DataLength = 2;
    frame[0] = 0x12;
    frame[1] = 0x34;
    linControl.WriteMessage(true, frame);

    LinMessage linReceived;
    // The same drain loop as for CAN: it prints frames until none is left to read, then the line
    // is reset.
    while (linReader.ReadMessage(out linReceived))
    {
        Console.WriteLine($"LIN-1 read {linReceived}");
    }
    linControl.ResetLine();
}
