/*
 * Drives a LIN line as master through the simulated bus and reads back what a monitor on the same
 * port sees. The StartMaster helper sets up the line first, in this order: init, start, then
 * initialize and activate the monitor. It hands back the control for writing and the monitor's
 * reader. The last test checks LinMessage formatting and its length limit without any bus.
 */
using System;
using Belrilor.Vci3.Bal.Lin;
using Xunit;

namespace Belrilor.Vci3.Tests
{
    public class LinTests
    {
        /// <summary>
        /// DataLength is set from the array length before the bytes are copied through the indexer,
        /// so more than 8 data bytes would throw as LinMessageRules shows.
        /// </summary>
        static LinMessage Frame(byte pid, params byte[] data)
        {
            LinMessage msg = new LinMessage();
            msg.ProtId = pid;
            msg.DataLength = (byte)data.Length;
            for (int i = 0; i < data.Length; i++)
            {
                msg[i] = data[i];
            }
            return (msg);
        }

        static ILinMessageReader StartMaster(Bus bus, out ILinControl control)
        {
            control = bus.Open<ILinControl>(1, 2);
            control.InitLine(new LinInitLine { OperatingMode = LinOperatingModes.Master, Bitrate = new LinBitrate(19200) });
            control.StartLine();
            ILinMonitor monitor = bus.Open<ILinMonitor>(1, 2);
            monitor.Initialize(8, false);
            monitor.Activate();
            Assert.True(monitor.MonitorStatus.IsActivated);
            Assert.Equal(19200, monitor.LineStatus.Bitrate.Value);
            return (monitor.GetMessageReader());
        }

        [Fact]
        public void MonitorReadsTheMastersFramesAndTheKeptResponse()
        {
            using (Bus bus = new Bus())
            using (ILinMessageReader reader = StartMaster(bus, out ILinControl control))
            {
                Assert.True(control.SupportsMasterMode);
                control.WriteMessage(false, Frame(0x21, 0xAA, 0xBB));
                control.WriteMessage(true, Frame(0x10, 1, 2, 3));
                control.WriteMessage(true, Frame(0x21));

                LinMessage[] read = new LinMessage[4];
                // ReadMessages returns how many frames it placed in the four-slot array: 2.
                Assert.Equal(2, reader.ReadMessages(read));
                Assert.Equal(0x10, read[0].ProtId);
                Assert.Equal(3, read[0].DataLength);
                Assert.Equal(3, read[0][2]);
                Assert.Equal(LinMessageType.Data, read[1].MessageType);
                Assert.Equal(0x21, read[1].ProtId);
                Assert.Equal(0xBB, read[1][1]);
                Assert.True(read[0] == read[0]);
                Assert.True(read[0] != read[1]);
            }
        }

        [Fact]
        public void UnansweredHeaderReadsAsAnErrorFrame()
        {
            using (Bus bus = new Bus())
            using (ILinMessageReader reader = StartMaster(bus, out ILinControl control))
            {
                // No response is stored for 0x3C, so the monitor reads the header as an error
                // frame and then nothing more.
                control.WriteMessage(true, Frame(0x3C));
                Assert.True(reader.ReadMessage(out LinMessage msg));
                Assert.Equal(LinMessageType.Error, msg.MessageType);
                Assert.EndsWith(" : Error SlaveNoResponse", msg.ToString());
                Assert.False(reader.ReadMessage(out msg));
            }
        }

        [Fact]
        public void LinMessageRules()
        {
            LinMessage msg = Frame(5, 0x1A, 0x02);
            // The id 5 prints as three digits in brackets and each data byte as two hex digits.
            Assert.Equal("0 : Data [005] 1A 02", msg.ToString());
            // More than 8 data bytes is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => msg.DataLength = 9);
            msg.MessageType = LinMessageType.TimeOverrun;
            // The same message formats differently once its type is TimeOverrun.
            Assert.Equal("0 : TimeOverrun : Count=2", msg.ToString());
        }
    }
}
