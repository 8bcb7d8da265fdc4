/*
 * Tests cyclic CAN transmission. A CanCyclicTXMsg is configured, added to a scheduler on device 1
 * port 0 and started, and its frames are read on port 1 of the same device. The second test shows
 * two rules: once the message is added its fields no longer change, and Start and Stop throw
 * unless it is attached to a scheduler. Device 2 offers no scheduler at all.
 */
using System;
using System.Diagnostics;
using Belrilor.Vci3.Bal.Can;
using Xunit;

namespace Belrilor.Vci3.Tests
{
    public class SchedulerTests
    {
        [Fact]
        public void CyclicMessageIsSentItsRepeatCountWithItsIncrement()
        {
            using (Bus bus = new Bus())
            using (CanCyclicTXMsg cyclic = new CanCyclicTXMsg())
            {
                // Both ports run at the same bit rate so that port 1's reader receives what port
                // 0's scheduler sends.
                bus.StartCan(1, 0, Bus.Can125K);
                bus.StartCan(1, 1, Bus.Can125K);
                (ICanMessageReader reader, ICanMessageWriter _) = bus.Channel(1, 1);
                ICanScheduler scheduler = bus.Open<ICanScheduler>(1, 0);
                cyclic.Identifier = 0x200;
                cyclic.DataLength = 2;
                cyclic[1] = 0x10;
                cyclic.CycleTicks = 5;
                // Inc8 on byte 1 increments that byte on each send, so Start(3) yields 0x10, 0x11
                // and 0x12.
                cyclic.AutoIncrementMode = CanCyclicTXIncMode.Inc8;
                cyclic.AutoIncrementIndex = 1;
                scheduler.AddMessage(cyclic);
                cyclic.Start(3);

                Stopwatch watch = Stopwatch.StartNew();
                // Polls for up to five seconds until three frames are queued; if fewer arrive, the
                // reads below fail.
                while ((reader.FillCount < 3) && (watch.ElapsedMilliseconds < 5000))
                {
                    System.Threading.Thread.Sleep(5);
                }
                for (byte b = 0x10; b < 0x13; b++)
                {
                    Assert.True(reader.ReadMessage(out CanMessage msg));
                    Assert.Equal(0x200u, msg.Identifier);
                    Assert.Equal(b, msg[1]);
                }
                // Status is read only after UpdateStatus refreshes it from the scheduler.
                scheduler.UpdateStatus();
                Assert.Equal(CanCyclicTXStatus.Done, cyclic.Status);
                // No fourth frame follows a repeat count of 3.
                Assert.False(reader.ReadMessage(out CanMessage _));
            }
        }

        [Fact]
        public void AddedMessagesKeepTheirValuesAndDetachedOnesDoNotStart()
        {
            using (Bus bus = new Bus())
            using (CanCyclicTXMsg cyclic = new CanCyclicTXMsg())
            {
                // Before AddMessage the message is not attached, so Start throws
                // ObjectDisposedException.
                Assert.Throws<ObjectDisposedException>(() => cyclic.Start(1));
                ICanScheduler scheduler = bus.Open<ICanScheduler>(1, 0);
                cyclic.Identifier = 0x300;
                cyclic[0] = 1;
                scheduler.AddMessage(cyclic);
                // These writes after AddMessage are ignored: the identifier stays 0x300, byte 0
                // stays 1, and DataLength 9 neither throws nor changes the length from 0.
                cyclic.Identifier = 0x301;
                cyclic[0] = 2;
                cyclic.DataLength = 9;
                Assert.Equal(0x300u, cyclic.Identifier);
                Assert.Equal(1, cyclic[0]);
                Assert.Equal(0, cyclic.DataLength);

                // Reset detaches the message, so Stop throws again and the identifier returns to
                // 0.
                cyclic.Reset();
                Assert.Throws<ObjectDisposedException>(() => cyclic.Stop());
                Assert.Equal(0u, cyclic.Identifier);
            }
        }

        [Fact]
        public void DeviceWithoutSchedulerRefusesOne()
        {
            using (Bus bus = new Bus())
            {
                Assert.Throws<NotImplementedException>(() => bus.Open<ICanScheduler>(2, 0));
            }
        }
    }
}
