using System;
using System.IO;
using System.Text;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;
using GnssDevices;
using Xunit;
using static Tests.Gnss.ConnectionTests;

namespace Tests.Gnss
{
    // NMEA sentences into positions, time and tracking.
    public class NmeaTests
    {
        [Fact]
        public void NmeaReceiverReportsPositionTimeAndTracking()
        {
            using var receiver = new ReceiverStandIn(-43.5, 172.6, 20.0, 6, ReceiverProtocol.NMEA);
            receiver.Start();
            var nmea = new NMEAReceiver();
            IPositionSolution position = null;
            IWeekTime time = null;
            ITrackingState tracking = null;
            nmea.PositionSolutionReceived += p => position = p;
            nmea.WeekTimeReceived += t => time = t;
            nmea.TrackingStateReceived += t => tracking = t;
            var connection = new NetworkConnection(new Uri("tcp://127.0.0.1:" + receiver.Port));
            connection.Open();
            nmea.Open(connection);
            try
            {
                Assert.True(WaitFor(() => position != null && time != null && tracking != null));
                Assert.Equal(-43.5, position.Position.Latitude * 180 / Math.PI, 6);
                Assert.Equal(172.6, position.Position.Longitude * 180 / Math.PI, 6);
                Assert.Equal(6, tracking.Count);
                Assert.Equal(6, position.Satellites.Length);
                Assert.InRange((time.DateTime.ToUTC() - DateTime.UtcNow).TotalSeconds, -30, 30);
            }
            finally
            {
                nmea.Close();
                connection.Close();
            }
        }

        // A GGA with a wrong checksum, or without a fix, yields no position; a valid one does, whether
        // its RMC comes after it or before it.
        [Theory]
        [InlineData("$GPGGA,120000.00,4330.00000,S,17236.00000,E,1,04,1.0,20.0,M,0.0,M,,*70\r\n", false, 1)]
        [InlineData("$GPGGA,120000.00,4330.00000,S,17236.00000,E,1,04,1.0,20.0,M,0.0,M,,*70\r\n", true, 1)]
        [InlineData("$GPGGA,120000.00,4330.00000,S,17236.00000,E,1,04,1.0,20.0,M,0.0,M,,*00\r\n", false, 0)]
        [InlineData("$GPGGA,120000.00,4330.00000,S,17236.00000,E,0,04,1.0,20.0,M,0.0,M,,*71\r\n", false, 0)]
        public void OnlyAValidFixGivesAPosition(string gga, bool rmcFirst, int expected)
        {
            string rmc = "$GPRMC,120000.00,A,4330.00000,S,17236.00000,E,0.0,0.0,141226,,,A*47\r\n";
            string epoch = "$GPGSA,A,3,01,08,15,22,,,,,,,,,2.0,1.0,1.7,1*27\r\n"
                + "$GPGSV,1,1,04,01,10,020,32,08,47,065,39,15,84,110,46,22,46,155,39*7F\r\n"
                + (rmcFirst ? rmc + gga : gga + rmc);
            var nmea = new NMEAReceiver();
            int positions = 0, tracking = 0;
            nmea.PositionSolutionReceived += p => positions++;
            nmea.TrackingStateReceived += t => tracking++;
            var connection = new StreamConnection(new MemoryStream(Encoding.ASCII.GetBytes(epoch), false));
            nmea.Open(connection);
            try
            {
                Assert.True(WaitFor(() => tracking > 0));
                System.Threading.Thread.Sleep(300);
                Assert.Equal(expected, positions);
            }
            finally
            {
                nmea.Close();
                connection.Close();
            }
        }

        // NMEA numbers 34..64 are SBAS 120..150: satellite 54 is tracked as SBAS 140, an SDCM one.
        [Fact]
        public void SbasSatellitesOfTheWholeNmeaRangeAreTracked()
        {
            string gsv = "GPGSV,1,1,02,01,10,020,32,54,30,200,40";
            gsv = "$" + gsv + "*" + Checksums.SimpleXORByte(Encoding.ASCII.GetBytes(gsv)).ToString("X2") + "\r\n";
            var nmea = new NMEAReceiver();
            ITrackingState tracking = null;
            nmea.TrackingStateReceived += t => tracking = t;
            var connection = new StreamConnection(new MemoryStream(Encoding.ASCII.GetBytes(gsv), false));
            nmea.Open(connection);
            try
            {
                Assert.True(WaitFor(() => tracking != null));
                Assert.Equal(2, tracking.Count);
                var sdcm = tracking.GetDetails(new SVID(140, GNSSType.SBAS));
                Assert.Equal(SBASType.SDCM, SVID.GetSBASSystem(sdcm.ID));
            }
            finally
            {
                nmea.Close();
                connection.Close();
            }
        }
    }
}
