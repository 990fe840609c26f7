using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Factories;
using Brimeto.BRANELOR.GalneNix.Oyster.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;
using GnssDevices;
using Oyster.NET.Shared.Connections.Factories;
using Xunit;
using static Tests.Gnss.ConnectionTests;

namespace Tests.Gnss
{
    // A recorded receiver stream plays back from gnssfile://, fast or at its recorded pace.
    public class ReplayTests
    {
        [Fact]
        public void RecordingPlaysBackFastOrTimed()
        {
            // A unique name per run, so parallel or repeated runs do not share a file.
            string path = Path.Combine(Path.GetTempPath(), "gnss-replay-" + Guid.NewGuid().ToString("N") + ".bin");
            var writes = new List<long>();
            using (var receiver = new ReceiverStandIn(-43.5, 172.6, 20.0, 6, ReceiverProtocol.NMEA))
            using (var writer = new GNSSReplayFileWriter(path))
            {
                receiver.Start();
                var live = new NetworkConnection(new Uri("tcp://127.0.0.1:" + receiver.Port));
                var clock = Stopwatch.StartNew();
                int epochs = 0;
                // The lock covers writes and epochs, which the wait below reads from the test
                // thread. Each buffer is timestamped so the replay can be timed against the
                // recording.
                live.DataBufferReceived += b =>
                {
                    lock (writes)
                    {
                        writer.Write(b);
                        writes.Add(clock.ElapsedMilliseconds);
                        // A buffer with two ZDA sentences splits into three parts, which counts as
                        // 2. A ZDA split across two buffers is not counted.
                        epochs += Encoding.ASCII.GetString(b).Split("$GPZDA").Length - 1;
                    }
                };
                live.Open();
                Assert.True(WaitFor(() => { lock (writes) return epochs >= 6; }));
                // The writer is disposed at the end of this block, so the file is complete before
                // replay starts.
                live.Close();
            }
            // The recorded span runs from the first buffer to the last. The timed replay must take
            // at least this long.
            long span = writes[writes.Count - 1] - writes[0];
            var factory = new CompositeConnectionFactory(new IConnectionFactory[] { new GNSSFileConnectionFactory() });
            foreach (bool fast in new[] { true, false })
            {
                IConnection replay = factory.Create(new Uri("gnssfile://" + path));
                // Settings are set before Open, so the pace applies from the first byte.
                replay.Settings = new ReplayConnectionSettings(fast);
                bool ended = false;
                replay.EndOfConnection += unexpected => ended = !unexpected;
                var nmea = new NMEAReceiver();
                int positions = 0;
                nmea.PositionSolutionReceived += p => positions++;
                var clock = Stopwatch.StartNew();
                nmea.Open(replay);
                try
                {
                    // The timeout is the recorded span plus 5 s, enough for the timed replay.
                    Assert.True(WaitFor(() => ended, (int)span + 5000));
                    Assert.True(positions >= 5);
                    // Fast replay skips the recorded gaps, timed replay waits them out.
                    if (fast) Assert.True(clock.ElapsedMilliseconds < span / 2);
                    else Assert.True(clock.ElapsedMilliseconds >= span - 50);
                }
                finally
                {
                    nmea.Close();
                    replay.Close();
                }
            }
            File.Delete(path);
        }
    }
}
