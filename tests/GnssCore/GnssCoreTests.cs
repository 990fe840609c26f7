using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Core;
using Xunit;

namespace Tests.GnssCore
{
    public class GnssCoreTests
    {
        [Fact]
        public void Checksums_AddUpAndXorTheGivenBytes()
        {
            var data = new byte[] { 0x02, 0xF0, 0x20, 0x05 };
            // The bytes at indexes 1 to 3 add up to 0xF0 + 0x20 + 0x05 = 0x115. With the last
            // argument true, the sum is negated.
            Assert.Equal(0x115, Checksums.SimpleAdditive(data, 1, 3, false));
            Assert.Equal(-0x115, Checksums.SimpleAdditive(data, 1, 3, true));
            var gga = Encoding.ASCII.GetBytes("GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,");
            // The XOR runs over the sentence body only, with no leading $ and no *checksum.
            Assert.Equal(0x47, Checksums.SimpleXORByte(gga));
        }

        [Fact]
        public void ByteOrdering_SwapsOnlyForTheOtherOrder()
        {
            Assert.Equal(BitConverter.IsLittleEndian ? ByteOrderType.LittleEndian : ByteOrderType.BigEndian, ByteOrdering.SystemOrder);
            var other = BitConverter.IsLittleEndian ? ByteOrderType.BigEndian : ByteOrderType.LittleEndian;
            // Converting to the other order swaps the bytes, so 0x1234 becomes 0x3412.
            Assert.Equal((ushort)0x3412, ByteOrdering.Convert((ushort)0x1234, other));
            Assert.Equal(0x78563412u, ByteOrdering.Convert(0x12345678u, other));
            // Converting to the system's own order leaves the value as it is.
            Assert.Equal(0x12345678u, ByteOrdering.Convert(0x12345678u, ByteOrdering.SystemOrder));
            // Swapping twice gives back the original value.
            Assert.Equal(0x12345678u, ByteOrdering.Convert(ByteOrdering.Convert(0x12345678u, other), other));
        }

        [Fact]
        public void GPSDateTime_ConvertsWeekTimeToUtcAndBack()
        {
            // GPS week 2000 began on 6 May 2018 (GPS time); 18 leap seconds then.
            var t = new GPSDateTime(2000, 3600000, 18);
            // 3600000 ms is one hour into week 2000. Taking off 18 leap seconds gives 00:59:42
            // UTC.
            Assert.Equal(new DateTime(2018, 5, 6, 0, 59, 42, DateTimeKind.Utc), t.ToUTC());
            // TimeMS counts from the start of week 0, at 604800000 ms per week.
            Assert.Equal(2000UL * 604800000UL + 3600000UL, t.TimeMS);
            var back = GPSDateTime.FromUTC(t.ToUTC(), 18);
            Assert.Equal(2000, back.Week);
            Assert.Equal(3600000u, back.TimeOfWeekMS);
            // The ushort constructor with 7 lands seven days after the GPS epoch.
            Assert.Equal(new DateTime(1980, 1, 13), new GPSDateTime((ushort)7).ToDateTime());
            // The NMEA time 123519.5 reads as hhmmss.s, so 12:35:19 plus 500 ms.
            Assert.Equal(new DateTime(2026, 12, 14, 12, 35, 19, 500), GPSDateTime.FromNMEAUTC(123519.5, 14, 12, 2026).ToUTC());
            // A truncated (10-bit) week is moved on by 1024s; time of week is in hundredths of a second.
            var sirf = GPSDateTime.FromGPS(400, 12345, (ushort)GPSWalker.OffsetReference.Unknown);
            // 400 + 2 × 1024 = 2448.
            Assert.Equal(2448, sirf.Week);
            // 12345 hundredths × 10 = 123450 ms.
            Assert.Equal(123450u, sirf.TimeOfWeekMS);
            // With an unknown offset reference, the default UTC offset constant is used.
            Assert.Equal(GPSDateTimeConstants.UTCOffsetSecs, sirf.UTCOffsetSecs);
        }

        [Fact]
        public void IPAddressHelper_ParsesResolvesOrGivesNull()
        {
            Assert.Equal(IPAddress.Loopback, IPAddressHelper.FromUri(new Uri("tcp://127.0.0.1:2101")));
            Assert.True(IPAddress.IsLoopback(IPAddressHelper.FromHost("localhost")));
            // Names under .invalid never resolve, so a failed lookup gives null rather than
            // throwing.
            Assert.Null(IPAddressHelper.FromHost("no-such-host.invalid"));
        }

        [Fact]
        public void WorkQueue_RunsInOrderOnItsThreadAndSurvivesFailures()
        {
            var queue = new WorkQueue();
            var seen = new List<string>();
            var done = new ManualResetEvent(false);
            // Work queued before Start still runs, and it runs on the queue's own thread, which
            // gives "before start True".
            queue.Enqueue(() => seen.Add("before start " + queue.IsOnWorkQueueThread));
            // A throwing item is dropped, and the items after it still run.
            queue.Enqueue<string>(s => throw new InvalidOperationException(s), "boom");
            queue.Enqueue<int, int>((a, b) => seen.Add("sum " + (a + b)), 2, 3);
            // Stop is called from the queue's own thread. done is set after it, so the first wait
            // also covers the stop.
            queue.Enqueue(() => { queue.Stop(); done.Set(); });
            // The test thread is never the queue thread.
            Assert.False(queue.IsOnWorkQueueThread);
            queue.Start();
            Assert.True(done.WaitOne(5000));
            Assert.Equal(new[] { "before start True", "sum 5" }, seen);
            // Work queued while stopped waits for the next Start.
            queue.Enqueue(() => seen.Add("after restart"));
            queue.Start();
            queue.Enqueue(() => done.Reset());
            // Items run in order, so once done is reset, "after restart" has already been added.
            Assert.True(SpinWait.SpinUntil(() => !done.WaitOne(0), 5000));
            queue.Dispose();
            Assert.Equal("after restart", seen[2]);
        }

        [Fact]
        public void Publish_SkipsMissingHandlersAndReachesEverySubscriber()
        {
            ProtectedEventHandler none = null;
            ProtectedEventHandler<int> noneOfInt = null;
            // Publishing on a null handler does nothing; it does not throw.
            none.Publish();
            ProtectedEventHandlerHelper.Publish(noneOfInt, 1);
            var got = new List<string>();
            ProtectedEventHandler<object> h = o => got.Add("a" + o);
            h += o => got.Add("b" + o);
            ProtectedEventHandler<int, string> h2 = (i, s) => got.Add(s + i);
            // Every subscriber is called in the order it was added.
            ProtectedEventHandlerHelper.Publish<object, string>(h, "1");
            h.Publish(2);
            h2.Publish(3, "c");
            ProtectedEventHandlerHelper.Publish<int, string, int, string>(h2, 4, "d");
            Assert.Equal(new[] { "a1", "b1", "a2", "b2", "c3", "d4" }, got);
        }
    }
}
