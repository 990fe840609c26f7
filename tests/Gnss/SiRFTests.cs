using System;
using System.Linq;
using System.Text;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF;
using GnssDevices;
using Xunit;
using static Tests.Gnss.ConnectionTests;

namespace Tests.Gnss
{
    // A SiRF receiver boots through its version and navigation-parameter polls (then static navigation
    // goes out) and, switched to NMEA, gives positions through the SiRFReceiver.
    public class SiRFTests
    {
        [Fact]
        public void SiRFReceiverBootsAndSwitchesToNmea()
        {
            using var receiver = new ReceiverStandIn(-43.5, 172.6, 20.0, 6, ReceiverProtocol.SiRF);
            receiver.Start();
            var connection = new NetworkConnection(new Uri("tcp://127.0.0.1:" + receiver.Port));
            connection.Open();
            var text = new StringBuilder();
            connection.DataBufferReceived += b => { lock (text) text.Append(Encoding.ASCII.GetString(b)); };
            var sirf = new SiRFReceiver();
            IReceiverInfo info = null;
            IPositionSolution position = null;
            sirf.Initialised += (i, c) => info = i;
            sirf.PositionSolutionReceived += p => position = p;
            sirf.Open(connection);
            try
            {
                Assert.True(WaitFor(() => info != null, 15000));
                Assert.Equal("SiRF", info.Protocol);
                Assert.Equal("GSW3", info.Chipset);
                Assert.True(WaitFor(() => receiver.Received.Any(f => f.ID == 143)));

                // GGA every second, no GLL.
                var toNmea = new SiRFSwitchToNMEA(4800, 1, 0, 1, 1, 1, 0, 0, 1);
                Assert.True(connection.SendData(toNmea.ConstructFrame().Store()));
                Assert.True(WaitFor(() => { lock (text) return text.ToString().Contains("$GPGGA,"); }));
                lock (text) Assert.DoesNotContain("$GPGLL", text.ToString());
                Assert.True(WaitFor(() => position != null));
                Assert.Equal(-43.5, position.Position.Latitude * 180 / Math.PI, 4);
            }
            finally
            {
                sirf.Close();
                connection.Close();
            }
        }

        // The DOP mask goes out as selection, then the GDOP, PDOP and HDOP limits.
        [Fact]
        public void DopMaskCarriesItsLimitsInTheReceiversOrder()
        {
            byte[] frame = new SiRFDOPMaskControl(1, 8, 6, 10).ConstructFrame().Store();
            Assert.Equal(new byte[] { 137, 1, 10, 8, 6 }, frame.Skip(4).Take(5));
        }
    }
}
