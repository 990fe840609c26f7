using System;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF;
using GnssDevices;
using Xunit;
using static Tests.Gnss.ConnectionTests;

namespace Tests.Gnss
{
    // Job 3: the detector names the protocol on a connection.
    public class DetectionTests
    {
        [Theory]
        [InlineData(ReceiverProtocol.DCOL, "DCOL")]
        [InlineData(ReceiverProtocol.NMEA, "NMEA")]
        [InlineData(ReceiverProtocol.SiRF, "SiRF")]
        public void DetectorNamesTheReceiversProtocol(ReceiverProtocol protocol, string expected)
        {
            using var receiver = new ReceiverStandIn(-43.5, 172.6, 20.0, 6, protocol);
            receiver.Start();
            var detector = new DeviceDetector();
            detector.InstallRecogniser(new DCOLRecogniser());
            detector.InstallRecogniser(new NMEARecogniser());
            detector.InstallRecogniser(new SiRFRecogniser());
            DeviceDetectionResult? result = null;
            IDeviceInfo info = null;
            detector.DetectionCompleted += (r, i) => { info = i; result = r; };
            var connection = new NetworkConnection(new Uri("tcp://127.0.0.1:" + receiver.Port));
            connection.Open();
            detector.Start(connection);
            try
            {
                Assert.True(WaitFor(() => result.HasValue, 15000));
                Assert.Equal(DeviceDetectionResult.Detected, result);
                Assert.Equal(expected, info.Protocol);
            }
            finally
            {
                detector.Close();
                connection.Close();
            }
        }
    }
}
