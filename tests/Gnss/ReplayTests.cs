using System;
using System.Diagnostics;
using System.IO;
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
    // Job 6: a recorded receiver stream plays back from gnssfile://, fast or at its recorded pace.
    public class ReplayTests
    {
        [Fact]
        public void RecordingPlaysBackFastOrTimed()
        {
            string path = Path.Combine(Path.GetTempPath(), "gnss-replay-" + Guid.NewGuid().ToString("N") + ".bin");
            using (var receiver = new ReceiverStandIn(-43.5, 172.6, 20.0, 6, ReceiverProtocol.NMEA))
            using (var writer = new GNSSReplayFileWriter(path))
            {
                receiver.Start();
                var live = new NetworkConnection(new Uri("tcp://127.0.0.1:" + receiver.Port));
                int epochs = 0;
                live.DataBufferReceived += b =>
                {
                    lock (writer)
                    {
                        writer.Write(b);
                        epochs += System.Text.Encoding.ASCII.GetString(b).Split("$GPZDA").Length - 1;
                    }
                };
                live.Open();
                Assert.True(WaitFor(() => { lock (writer) return epochs >= 6; }));
                live.Close();
            }
            var factory = new CompositeConnectionFactory(new IConnectionFactory[] { new GNSSFileConnectionFactory() });
            foreach (bool fast in new[] { true, false })
            {
                IConnection replay = factory.Create(new Uri("gnssfile://" + path));
                replay.Settings = new ReplayConnectionSettings(fast);
                var nmea = new NMEAReceiver();
                var clock = Stopwatch.StartNew();
                var times = new System.Collections.Generic.List<long>();
                nmea.PositionSolutionReceived += p => { lock (times) times.Add(clock.ElapsedMilliseconds); };
                nmea.Open(replay);
                try
                {
                    Assert.True(WaitFor(() => { lock (times) return times.Count >= 4; }));
                    // Epochs were recorded about 200 ms apart: fast replay bunches them, timed replay keeps the gaps.
                    if (fast) Assert.InRange(times[3] - times[0], 0, 150);
                    else Assert.InRange(times[3] - times[0], 300, 2000);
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
