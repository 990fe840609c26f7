using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Android.Bluetooth;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Factories;
using GnssDevices;
using Xunit;

namespace Tests.Gnss
{
    // Connections to a receiver (tcp:// through the factory, a plain stream).
    public class ConnectionTests
    {
        /// <summary>
        /// Polls done every 20 ms and returns false once more than ms has passed. Only the sleeps
        /// are counted, so time spent inside done makes the real wait longer. done is checked
        /// before the timeout, so a condition that is true at the last check still passes.
        /// </summary>
        internal static bool WaitFor(Func<bool> done, int ms = 5000)
        {
            for (int waited = 0; !done(); waited += 20)
            {
                if (waited > ms) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        [Fact]
        public void TcpUriConnectsToTheReceiverBothWays()
        {
            using var receiver = new ReceiverStandIn(-43.5, 172.6, 20, 6, ReceiverProtocol.NMEA);
            receiver.Start();
            var factory = new CompositeConnectionFactory(new IConnectionFactory[] { new NetworkConnectionFactory() });
            IConnection connection = factory.Create(new Uri("tcp://127.0.0.1:" + receiver.Port));
            var text = new StringBuilder();
            connection.DataBufferReceived += b => { lock (text) text.Append(Encoding.ASCII.GetString(b)); };
            Assert.True(connection.Open());
            try
            {
                Assert.True(WaitFor(() => { lock (text) return text.ToString().Contains("$GPZDA"); }));
                // A DCOL frame is STX, status, type, length, data, checksum, ETX. Here the
                // checksum is 0 + 111 + 0 = 111, and there is no data.
                Assert.True(connection.SendData(new byte[] { 2, 0, 111, 0, 111, 3 }));
                Assert.True(WaitFor(() => receiver.Received.Any(f => f.ID == 111)));
            }
            finally
            {
                connection.Close();
            }
        }

        [Fact]
        public void ReadOnlyStreamDeliversItsBytesThenEndsCleanly()
        {
            // The stream is read-only and holds one sentence. Reaching its end should close the
            // connection as an expected end.
            var connection = new StreamConnection(new MemoryStream(Encoding.ASCII.GetBytes("$GPGGA"), false));
            var got = new StringBuilder();
            bool? unexpected = null;
            connection.DataReceived += b => got.Append((char)b);
            connection.EndOfConnection += u => unexpected = u;
            Assert.True(connection.Open());
            Assert.True(WaitFor(() => unexpected.HasValue));
            connection.Close();
            Assert.Equal("$GPGGA", got.ToString());
            // False means the end was expected, not a dropped link.
            Assert.False(unexpected.Value);
        }

        // A paired receiver that answers nothing: its connection still closes, the reader's reads timing out.
        [Fact]
        public void BluetoothConnectionToASilentReceiverCloses()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The address given here must match the one looked up next. The device's socket goes
            // to the loopback listener above.
            BluetoothAdapter.Configure("Silent,00:11:22:33:44:77,127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, true);
            var device = new Device(BluetoothAdapter.DefaultAdapter.GetRemoteDevice("00:11:22:33:44:77"), null);
            var connection = new StreamConnection(device.Create(), true);
            // Accept blocks until a client connects. Only Create has run by now, so the socket
            // must already be connected when Create returns.
            using var peer = listener.AcceptTcpClient();
            try
            {
                Assert.True(connection.Open());
                // Lets the reader settle into its reads before the close.
                Thread.Sleep(300);
                // Close runs on its own thread. A close that never returns then fails the Join
                // after 3 s instead of blocking the test run.
                var closing = new Thread(connection.Close) { IsBackground = true };
                closing.Start();
                Assert.True(closing.Join(3000));
            }
            finally
            {
                peer.Close();
                connection.Dispose();
                listener.Stop();
            }
        }

        [Fact]
        public void FactoryRejectsSchemesNoFactoryServes()
        {
            var factory = new CompositeConnectionFactory(new IConnectionFactory[] { new NetworkConnectionFactory() });
            Assert.Throws<ArgumentException>(() => factory.Create(new Uri("bt://001122334455")));
            Assert.Equal(new Uri("tcp://127.0.0.1:5017"), factory.ToIdentifier(new Uri("lan://anything:5017")));
            // Two factories of the same kind are rejected when the composite is built.
            Assert.Throws<ArgumentException>(() => new CompositeConnectionFactory(
                new IConnectionFactory[] { new NetworkConnectionFactory(), new NetworkConnectionFactory() }));
        }
    }
}
