using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;
using GnssDevices;
using Xunit;
using static Tests.Gnss.ConnectionTests;

namespace Tests.Gnss
{
    // The engine boots a DCOL receiver, reports from its GSOF output and sends its commands.
    public class DcolEngineTests
    {
        internal sealed class Session : IDisposable
        {
            public readonly ReceiverStandIn Receiver;
            public readonly GNSSEngine Engine = new GNSSEngine();
            readonly NetworkConnection _connection;
            public IReceiverInfo Info;
            public IReceiverCapabilities Capabilities;
            public bool Failed;
            public DisconnectedReason? Disconnected;

            public Session(bool demandLogin = false, Action<GNSSEngine> beforeConnect = null)
            {
                Receiver = new ReceiverStandIn(-43.5, 172.6, 20.0, 8, ReceiverProtocol.DCOL) { DemandLogin = demandLogin };
                Receiver.Start();
                Engine.Connected += (i, c) => { Info = i; Capabilities = c; };
                Engine.ConnectFailed += r => Failed = true;
                Engine.Disconnected += r => Disconnected = r;
                beforeConnect?.Invoke(Engine);
                _connection = new NetworkConnection(new Uri("tcp://127.0.0.1:" + Receiver.Port));
                _connection.Open();
                Engine.Connect(_connection);
            }

            public ReceivedFrame[] Sent(byte id) => Receiver.Received.Where(f => f.ID == id).ToArray();

            public void Dispose()
            {
                Engine.Dispose();
                _connection.Close();
                Receiver.Stop();
            }
        }

        [Fact]
        public void BootsAndReportsPositionTimeTrackingAndHardware()
        {
            using var s = new Session();
            IPositionSolution position = null;
            IWeekTime time = null;
            ITrackingState tracking = null;
            IHardwareStatus hardware = null;
            s.Engine.PositionSolutionReceived += p => position = p;
            s.Engine.WeekTimeReceived += t => time = t;
            s.Engine.TrackingStateReceived += t => { if (t.Count > 0) tracking = t; };
            s.Engine.HardwareStatusReceived += h => hardware = h;

            Assert.True(WaitFor(() => s.Info != null, 15000));
            Assert.Equal("StandIn", s.Info.DeviceID);
            Assert.IsType<NetworkSocketReceiverPort>(s.Capabilities.ConnectedPort);
            Assert.True(WaitFor(() => position != null && time != null && tracking != null && hardware != null, 15000));
            Assert.Equal(-43.5, position.Position.Latitude * 180 / Math.PI, 6);
            Assert.Equal(172.6, position.Position.Longitude * 180 / Math.PI, 6);
            Assert.Equal(20.0, position.Position.Altitude, 3);
            Assert.Equal(8, position.Satellites.Length);
            Assert.Equal(8, tracking.Count);
            Assert.InRange((time.DateTime.ToUTC() - DateTime.UtcNow).TotalSeconds, -30, 30);
            Assert.Equal(0.8, hardware.PowerPercent, 3);
            Assert.False(s.Failed);
        }

        [Fact]
        public void CommandsReachTheReceiverAsDcolFrames()
        {
            using (var s = new Session())
            {
                Assert.True(WaitFor(() => s.Info != null, 15000));
                var sbas = new RealtimeSettings(new RTCSettings { Source = RTCSourceType.SBAS });
                s.Engine.RealtimeSettings = sbas;
                Assert.True(WaitFor(() => s.Sent(163).Length > 0));     // SBASCONTROL

                var spp = s.Capabilities.ReceiverPorts.OfType<BluetoothReceiverPort>().ElementAt(1);
                var nmea = new NMEASettings(spp);
                nmea.SetItems(new List<NMEASettingsItem> { new NMEASettingsItem(NMEASettingsItem.NMEAType.GGA, 1) });
                s.Engine.ConfigureNMEASettings(nmea);
                // COMMOUT for that port: configure, GGA (0x1A), every 10 epochs.
                Assert.True(WaitFor(() => s.Sent(73).Any(f => f.Payload[2] == 0x1A && f.Payload[3] == 0 && f.Payload[4] == 10)));

                s.Engine.InstallOption("ABC123");
                Assert.True(WaitFor(() => s.Sent(193).Length > 0));
                Assert.Equal("\0ABC123", Encoding.ASCII.GetString(s.Sent(193)[0].Payload));

                s.Engine.Reset();
                Assert.True(WaitFor(() => s.Disconnected.HasValue));
                Assert.Equal(DisconnectedReason.ReceiverReset, s.Disconnected);
                Assert.Equal("RESET", Encoding.ASCII.GetString(s.Sent(88)[0].Payload, 2, 5));
            }
            using (var s = new Session())
            {
                Assert.True(WaitFor(() => s.Info != null, 15000));
                s.Engine.PowerDown();
                Assert.True(WaitFor(() => s.Disconnected.HasValue));
                Assert.Equal(DisconnectedReason.ReceiverPowerDown, s.Disconnected);
                Assert.Equal(9, s.Sent(90)[0].Payload.Length);
            }
        }

        // Settings given before connecting wait for the boot, then go out.
        [Fact]
        public void SettingsGivenBeforeConnectingAreSentAfterTheBoot()
        {
            using var s = new Session(beforeConnect: e => e.RealtimeSettings = new RealtimeSettings(new RTCSettings { Source = RTCSourceType.SBAS }));
            Assert.True(WaitFor(() => s.Sent(163).Length > 0, 15000));
            var ids = s.Receiver.Received.Select(f => f.ID).ToList();
            Assert.True(ids.IndexOf(163) > ids.IndexOf(65));    // after ADSTAT, asked in the boot's second phase
        }

        [Fact]
        public void ReceiverDemandingLoginFailsTheBoot()
        {
            using var s = new Session(demandLogin: true);
            Assert.True(WaitFor(() => s.Failed, 20000));
            Assert.Null(s.Info);
            // It asked for the challenge and answered it; the stand-in refused the answer.
            Assert.Contains(s.Sent(182), f => f.Payload[0] == 2);
        }

        // Raw data fields shorter than their value (the enhanced position's 6-byte latitude, LSB
        // first) or in big-endian order read as their value; a frame read to its end reads again
        // once reset and refilled.
        [Fact]
        public void RawDataFieldsReadTheirValueAndAResetFrameReadsAgain()
        {
            var frame = new Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData.RawDataReceivedFrame();
            byte[] bytes = { 0xFE, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x01, 0x02, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFD };
            frame.Add(bytes, 0, bytes.Length);
            frame.Complete();
            FrameAccessor.GetValue(frame, out long latitude, 6, ByteOrderType.LsbMsb);
            Assert.Equal(-2, latitude);
            Assert.Equal(258, frame.GetInt64Value(4, ByteOrderType.BigEndian));
            Assert.Equal(-3, frame.GetInt64Value(8, ByteOrderType.BigEndian));

            frame.Index = bytes.Length - 1;
            frame.GetValue();
            frame.Reset();
            frame.Add(new byte[] { 7 }, 0, 1);
            frame.Complete();
            Assert.Equal(7, frame.GetValue());
        }
    }
}
