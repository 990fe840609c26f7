using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
    // The detector names the protocol on a connection.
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

        // A DCOL break reply read off a stream names the receiver only when its checksum holds.
        [Theory]
        [InlineData(0, "R1")]
        [InlineData(1, null)]
        public void BreakReplyCountsOnlyWithItsChecksum(int checksumError, string expected)
        {
            byte[] text = Encoding.ASCII.GetBytes("PRODUCT,R1;VERSION,5.10;COMM PORT,1");
            var frame = new byte[] { 0, 110, (byte)text.Length }.Concat(text).ToList();
            frame.Add((byte)(frame.Sum(b => b) + checksumError));
            frame.Insert(0, 2);
            frame.Add(3);
            var detector = new DeviceDetector();
            detector.InstallRecogniser(new DCOLRecogniser());
            IDeviceInfo info = null;
            detector.DetectionCompleted += (r, i) => info = i;
            var connection = new StreamConnection(new MemoryStream(frame.ToArray(), false));
            detector.Start(connection);
            try
            {
                WaitFor(() => info != null, 1000);
                Assert.Equal(expected, info?.DeviceID);
            }
            finally
            {
                detector.Close();
                connection.Close();
            }
        }

        // A receiver that drops the link while it is probed ends the detection as Aborted. A detector
        // disposed before that reports nothing and no longer listens, so the next reader of the link
        // hears it end.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LinkDroppedDuringDetectionAborts(bool disposedFirst)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var detector = new DeviceDetector();
            detector.InstallRecogniser(new DCOLRecogniser());
            DeviceDetectionResult? result = null;
            detector.DetectionCompleted += (r, i) => result = r;
            var connection = new NetworkConnection(new Uri("tcp://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port));
            connection.Open();
            detector.Start(connection);
            var client = listener.AcceptTcpClient();
            client.GetStream().ReadByte();              // the detector's first probe
            bool ended = false;
            connection.EndOfConnection += unexpected => ended = unexpected;
            if (disposedFirst)
            {
                detector.Dispose();
                connection.Resume();                    // read on, as the next device on the link does
            }
            client.Close();
            try
            {
                Assert.True(WaitFor(() => ended, 15000));
                Assert.Equal(!disposedFirst, WaitFor(() => result.HasValue, disposedFirst ? 500 : 15000));
                Assert.Equal(disposedFirst ? null : DeviceDetectionResult.Aborted, result);
            }
            finally
            {
                detector.Close();
                connection.Close();
                listener.Stop();
            }
        }

        // A peer that accepts and stays silent: its idle timeout closes the detector, whose attempts
        // then run out as NotDetected (idle in the third attempt); the engine's connect fails as timed
        // out at once (idle 0.5 s) and nothing follows from its detector.
        [Fact]
        public void SilentPeerEndsDetectionAndEngineConnect()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var uri = new Uri("tcp://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            var detector = new DeviceDetector();
            detector.InstallRecogniser(new DCOLRecogniser());
            DeviceDetectionResult? result = null;
            detector.DetectionCompleted += (r, i) => result = r;
            var detecting = new NetworkConnection(uri);
            detecting.Open();
            detecting.Settings.IdleTimeout = 12000;
            var engine = new GNSSEngine();
            var failed = new System.Collections.Concurrent.ConcurrentQueue<ConnectFailedReason>();
            engine.ConnectFailed += r => failed.Enqueue(r);
            var connecting = new NetworkConnection(uri);
            connecting.Open();
            connecting.Settings.IdleTimeout = 500;
            // An engine disconnected while it is still detecting closes its detector, which then
            // reports nothing.
            var left = new GNSSEngine();
            var leftFailed = new System.Collections.Concurrent.ConcurrentQueue<ConnectFailedReason>();
            left.ConnectFailed += r => leftFailed.Enqueue(r);
            var leaving = new NetworkConnection(uri);
            leaving.Open();
            leaving.Settings.IdleTimeout = 12000;
            detector.Start(detecting);
            engine.Connect(connecting);
            left.Connect(leaving);
            left.Disconnect();
            try
            {
                Assert.True(WaitFor(() => result.HasValue, 20000));
                Assert.Equal(DeviceDetectionResult.NotDetected, result);
                Assert.Equal(new[] { ConnectFailedReason.TimeoutOccurred }, failed.ToArray());
                System.Threading.Thread.Sleep(2000);
                Assert.Empty(leftFailed);
            }
            finally
            {
                detector.Dispose();
                engine.Dispose();
                left.Dispose();
                detecting.Close();
                connecting.Close();
                leaving.Close();
                listener.Stop();
            }
        }
    }
}
