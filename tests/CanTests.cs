/*
 * Runs the managed CAN wrappers against the simulated devices, each test inside its own Bus so
 * lines are reset and handles disposed at its end. Device 1 offers CAN ports 0 and 1 and device 2
 * CAN port 0. Frames are written through a channel on one port and read through a channel on
 * another, and the tests check line status, baud detection, filtering, FIFO events, channel
 * exclusivity and the value rules of CanMessage.
 */
using System;
using System.Threading;
using Belrilor.Vci3.Bal.Can;
using Xunit;

namespace Belrilor.Vci3.Tests
{
    public class CanTests
    {
        [Fact]
        public void SocketsTellTheirDevicesCapabilities()
        {
            using (Bus bus = new Bus())
            {
                // Device 1 port 1 is its second 0x0105 controller, and device 2 port 0 is its
                // single 0x0109 controller, so the two sockets report different controller types
                // and scheduler support.
                ICanSocket socket1 = bus.Open<ICanSocket>(1, 1);
                ICanSocket socket2 = bus.Open<ICanSocket>(2, 0);
                Assert.Equal(CanCtrlType.SJA1000, socket1.ControllerType);
                Assert.True(socket1.SupportsCyclicMessageScheduler);
                Assert.Equal(1000u, socket1.CyclicMessageTimerDivisor);
                Assert.Equal(CanCtrlType.FLEXCAN, socket2.ControllerType);
                Assert.False(socket2.SupportsCyclicMessageScheduler);
                Assert.True(socket2.SupportsStdAndExtFrames && socket2.SupportsExactMessageFilter);
                Assert.False(socket2.SupportsRemoteFrames);
                Assert.Equal(1000000u, socket2.ClockFrequency);
                // Port index 1 carries the name CAN-2, so the expected bus names count from one.
                Assert.Equal("CAN-2", socket1.BusName);
            }
        }

        [Fact]
        public void LineStatusFollowsTheControl()
        {
            using (Bus bus = new Bus())
            {
                ICanControl control = bus.Open<ICanControl>(1, 0);
                // InitLine alone leaves the controller in init. Only StartLine clears that status
                // to zero, and both StopLine and ResetLine put it back.
                control.InitLine(CanOperatingModes.Extended, Bus.Can125K);
                CanLineStatus status = control.LineStatus;
                Assert.Equal(CanOperatingModes.Extended, status.OperatingMode);
                Assert.Equal(Bus.Can125K, status.Bitrate);
                Assert.Equal(CanCtrlStatus.InInit, status.ControllerStatus);
                control.StartLine();
                Assert.Equal((CanCtrlStatus)0, control.LineStatus.ControllerStatus);
                control.StopLine();
                Assert.Equal(CanCtrlStatus.InInit, control.LineStatus.ControllerStatus);
                control.StartLine();
                control.ResetLine();
                Assert.Equal(CanCtrlStatus.InInit, control.LineStatus.ControllerStatus);
            }
        }

        [Fact]
        public void DetectBaudFindsTheBitrateOfAnotherLine()
        {
            using (Bus bus = new Bus())
            {
                ICanControl control = bus.Open<ICanControl>(1, 0);
                CanBitrate[] table = { Bus.Can125K, Bus.Can500K };
                // DetectBaud answers with an index into the table, or -1 while no other line is
                // started. Once device 2 port 0 runs at Can500K, it finds index 1.
                Assert.Equal(-1, control.DetectBaud(100, table));
                bus.StartCan(2, 0, Bus.Can500K);
                Assert.Equal(1, control.DetectBaud(100, table));
            }
        }

        [Fact]
        public void NativeFailuresReachTheCaller()
        {
            using (Bus bus = new Bus())
            {
                ICanControl control = bus.Open<ICanControl>(1, 0);
                // Filter value 3 and a zero first size for Initialize are both rejected, and the
                // test expects each rejection as an ArgumentException.
                Assert.Throws<ArgumentException>(() => control.SetAccFilter((CanFilter)3, 0, 0));
                ICanChannel channel = bus.Open<ICanChannel>(1, 0);
                Assert.Throws<ArgumentException>(() => channel.Initialize(0, 8, false));
            }
        }

        [Fact]
        public void FramesSentOnOneLineAreReadOnAnother()
        {
            using (Bus bus = new Bus())
            {
                // The lines start before the channels are activated, and the reader's FIFO then
                // holds just the two data frames, as both counts of 2 show.
                bus.StartCan(1, 0, Bus.Can125K);
                bus.StartCan(1, 1, Bus.Can125K);
                (ICanMessageReader _, ICanMessageWriter writer) = bus.Channel(1, 0);
                (ICanMessageReader reader, ICanMessageWriter _) = bus.Channel(1, 1);
                CanMessage[] sent = { Bus.Frame(0x123, false, 1, 2, 3), Bus.Frame(0x1ABCDEF, true, 9, 8, 7, 6, 5, 4, 3, 2) };

                Assert.Equal(2, writer.SendMessages(sent));
                Assert.Equal(2, reader.FillCount);
                // The buffer has room for four, so the returned count of 2 is only what was
                // queued, and the ReadMessage after the loop finds the FIFO empty.
                CanMessage[] read = new CanMessage[4];
                Assert.Equal(2, reader.ReadMessages(read));
                for (int i = 0; i < sent.Length; i++)
                {
                    Assert.Equal(sent[i].Identifier, read[i].Identifier);
                    Assert.Equal(sent[i].ExtendedFrameFormat, read[i].ExtendedFrameFormat);
                    Assert.Equal(sent[i].DataLength, read[i].DataLength);
                    // Byte 2 is compared because both frames carry at least three bytes.
                    Assert.Equal(sent[i][2], read[i][2]);
                    Assert.Equal(CanMsgFrameType.Data, read[i].FrameType);
                    Assert.Equal(CanMsgAccReason.Filter1, read[i].AcceptReason);
                }
                Assert.False(reader.ReadMessage(out CanMessage _));
            }
        }

        [Fact]
        public void AcceptanceAndIdFiltersDecideWhatIsReceived()
        {
            using (Bus bus = new Bus())
            {
                bus.StartCan(1, 0, Bus.Can125K);
                ICanControl control = bus.StartCan(1, 1, Bus.Can125K);
                (ICanMessageReader _, ICanMessageWriter writer) = bus.Channel(1, 0);
                (ICanMessageReader reader, ICanMessageWriter _) = bus.Channel(1, 1);
                CanMessage msg;

                // Code None with mask None shuts out standard identifiers only. The extended frame
                // with the same identifier 0x100 is still read, and the standard one is not.
                control.SetAccFilter(CanFilter.Std, (uint)CanAccCode.None, (uint)CanAccMask.None);
                writer.SendMessage(Bus.Frame(0x100, false));
                writer.SendMessage(Bus.Frame(0x100, true));
                Assert.True(reader.ReadMessage(out msg));
                Assert.True(msg.ExtendedFrameFormat);
                Assert.False(reader.ReadMessage(out msg));

                // Adding identifier 0x100 with mask 0x7FF lets that standard frame through again.
                // Its AcceptReason Filter2 sets it apart from the Filter1 reason of frames taken
                // by the default filter.
                control.AddFilterIds(CanFilter.Std, 0x100, 0x7FF);
                writer.SendMessage(Bus.Frame(0x100, false));
                Assert.True(reader.ReadMessage(out msg));
                Assert.Equal(CanMsgAccReason.Filter2, msg.AcceptReason);

                control.RemFilterIds(CanFilter.Std, 0x100, 0x7FF);
                writer.SendMessage(Bus.Frame(0x100, false));
                Assert.False(reader.ReadMessage(out msg));
            }
        }

        [Fact]
        public void ReaderEventIsSetAtItsThreshold()
        {
            // The event is the outer using, so the bus and the reader holding the event are
            // disposed before the event itself.
            using (AutoResetEvent fifoEvent = new AutoResetEvent(false))
            using (Bus bus = new Bus())
            {
                bus.StartCan(1, 0, Bus.Can125K);
                bus.StartCan(2, 0, Bus.Can125K);
                (ICanMessageReader _, ICanMessageWriter writer) = bus.Channel(1, 0);
                (ICanMessageReader reader, ICanMessageWriter _) = bus.Channel(2, 0);
                // With a threshold of 2, the first frame leaves the event unset and the second
                // sets it. WaitOne(0) only polls and does not block.
                reader.Threshold = 2;
                reader.AssignEvent(fifoEvent);

                writer.SendMessage(Bus.Frame(1, false));
                Assert.False(fifoEvent.WaitOne(0));
                writer.SendMessage(Bus.Frame(2, false));
                Assert.True(fifoEvent.WaitOne(0));
            }
        }

        [Fact]
        public void ExclusiveChannelsShutOutOthers()
        {
            using (Bus bus = new Bus())
            {
                ICanChannel first = bus.Open<ICanChannel>(1, 0);
                // An exclusive channel makes any further Initialize on the port fail with
                // UnauthorizedAccessException. Once it is disposed, a shared channel may
                // initialize, and an exclusive request then fails while that shared channel is
                // open.
                first.Initialize(8, 8, true);
                ICanChannel second = bus.Open<ICanChannel>(1, 0);
                Assert.Throws<UnauthorizedAccessException>(() => second.Initialize(8, 8, false));
                first.Dispose();
                second.Initialize(8, 8, false);
                Assert.Throws<UnauthorizedAccessException>(() => bus.Open<ICanChannel>(1, 0).Initialize(8, 8, true));
            }
        }

        [Fact]
        public void StatusAndInfoFramesTellTheLinesState()
        {
            using (Bus bus = new Bus())
            {
                ICanControl control = bus.Open<ICanControl>(1, 0);
                ICanChannel channel = bus.Open<ICanChannel>(1, 0);
                // The channel is activated before StartLine, so the Start info frame reaches its
                // FIFO. Reading that frame leaves the receive load at 0.
                channel.Initialize(4, 4, false);
                channel.Activate();
                control.StartLine();
                ICanMessageReader reader = channel.GetMessageReader();

                Assert.True(reader.ReadMessage(out CanMessage info));
                Assert.Equal(CanMsgFrameType.Info, info.FrameType);
                Assert.EndsWith(" : Info Start", info.ToString());
                Assert.True(channel.ChannelStatus.IsActivated);
                Assert.Equal(0, channel.ChannelStatus.ReceiveFifoLoad);
                // The reader comes from the channel directly, not through Bus.Channel, so Bus does
                // not hold it for disposal.
                reader.Dispose();
            }
        }

        [Fact]
        public void CanMessageRules()
        {
            CanMessage msg = Bus.Frame(0x123, false, 0x1A, 0x02);
            // Standard identifiers print as three hex digits and extended ones as eight, followed
            // by the data bytes in hex.
            Assert.Equal("0 : Data [123] 1A 02", msg.ToString());
            Assert.Equal("0 : Data [00000123]", Bus.Frame(0x123, true).ToString());

            CanMessage copy = msg;
            Assert.True(copy == msg);
            // Byte 7 lies beyond DataLength 2, yet the copy no longer equals msg, so equality
            // compares all eight data bytes. Changing copy leaves msg untouched, so CanMessage is
            // copied by value.
            copy[7] = 1;
            Assert.True(copy != msg);
            Assert.False(msg.Equals(copy));

            // The failed setter leaves DataLength at 2, as the last assert checks. Index 8 is out
            // of range whatever the frame's length.
            Assert.Throws<ArgumentOutOfRangeException>(() => msg.DataLength = 9);
            Assert.Throws<ArgumentOutOfRangeException>(() => msg[8]);
            Assert.Equal(2, msg.DataLength);
        }
    }
}
