/*
 * Gives each test one disposable scope over the simulated devices. Device walks the server's
 * device list for the wanted object id, and Bal, Open, StartCan and Channel build on it, each
 * adding what it opens to one list. Dispose walks that list backwards and resets every CAN or LIN
 * control before disposing it, so the next test finds the shared lines stopped and the ports free.
 */
using System;
using System.Collections.Generic;
using Belrilor.Vci3;
using Belrilor.Vci3.Bal;
using Belrilor.Vci3.Bal.Can;
using Belrilor.Vci3.Bal.Lin;
using Xunit;

// The simulated buses are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belrilor.Vci3.Tests
{
    /// <summary>
    /// Opens the sockets of a test on the simulated devices; Dispose resets the lines it
    /// controlled and disposes all it opened.
    /// </summary>
    internal sealed class Bus : IDisposable
    {
        internal static readonly CanBitrate Can125K = new CanBitrate(0x03, 0x1C);
        internal static readonly CanBitrate Can500K = new CanBitrate(0x00, 0x1C);

        readonly List<IDisposable> m_aOpened = new List<IDisposable>();

        /// <summary>
        /// Every device the list yields up to the match is kept for disposal, not just the match.
        /// The stub reports each device's number as its VciObjectId and lists only plugged devices,
        /// so an unplugged or unknown number ends in the exception.
        /// </summary>
        internal IVciDevice Device(int deviceNo)
        {
            using (IVciDeviceManager manager = VciServer.GetDeviceManager())
            using (IVciDeviceList list = manager.GetDeviceList())
            {
                foreach (IVciDevice device in list)
                {
                    m_aOpened.Add(device);
                    if (deviceNo == device.VciObjectId)
                    {
                        return (device);
                    }
                }
            }
            throw (new InvalidOperationException("no device " + deviceNo));
        }

        internal IBalObject Bal(int deviceNo)
        {
            IBalObject bal = Device(deviceNo).OpenBusAccessLayer();
            m_aOpened.Add(bal);
            return (bal);
        }

        /// <summary>
        /// Each call goes through a fresh device object and BAL, and both are kept for disposal
        /// along with the socket.
        /// </summary>
        internal T Open<T>(int deviceNo, byte port) where T : IBalResource
        {
            T socket = (T)Bal(deviceNo).OpenSocket(port, typeof(T));
            m_aOpened.Add(socket);
            return (socket);
        }

        /// <summary>
        /// A started CAN line at the given bitrate.
        /// </summary>
        internal ICanControl StartCan(int deviceNo, byte port, CanBitrate bitrate)
        {
            ICanControl control = Open<ICanControl>(deviceNo, port);
            control.InitLine(CanOperatingModes.Standard | CanOperatingModes.Extended, bitrate);
            control.StartLine();
            return (control);
        }

        /// <summary>
        /// An activated channel whose reader and writer are opened too.
        /// </summary>
        internal (ICanMessageReader, ICanMessageWriter) Channel(int deviceNo, byte port)
        {
            // The last argument false asks for a shared channel, so more than one channel can be
            // opened on the same port, as ExclusiveChannelsShutOutOthers shows.
            ICanChannel channel = Open<ICanChannel>(deviceNo, port);
            channel.Initialize(8, 8, false);
            channel.Activate();
            ICanMessageReader reader = channel.GetMessageReader();
            ICanMessageWriter writer = channel.GetMessageWriter();
            m_aOpened.Add(reader);
            m_aOpened.Add(writer);
            return ((reader, writer));
        }

        /// <summary>
        /// More than eight data bytes make the DataLength setter throw ArgumentOutOfRangeException,
        /// as CanMessageRules checks.
        /// </summary>
        internal static CanMessage Frame(uint id, bool extended, params byte[] data)
        {
            CanMessage msg = new CanMessage();
            msg.Identifier = id;
            msg.ExtendedFrameFormat = extended;
            msg.DataLength = (byte)data.Length;
            for (int i = 0; i < data.Length; i++)
            {
                msg[i] = data[i];
            }
            return (msg);
        }

        public void Dispose()
        {
            // The list is walked backwards, so readers and writers are disposed before their
            // channel, and sockets before their BAL and device. Resetting each control first stops
            // its line. A LIN reset also clears the responses its port keeps, because SetLine
            // clears them on Reset.
            for (int i = m_aOpened.Count - 1; i >= 0; i--)
            {
                (m_aOpened[i] as ICanControl)?.ResetLine();
                (m_aOpened[i] as ILinControl)?.ResetLine();
                m_aOpened[i].Dispose();
            }
        }
    }
}
