// Stand-in for a GNSS receiver: a TCP server on 127.0.0.1 that behaves like a receiver for a fixed
// position and satellite count. In DCOL mode it answers the break request, option pages, status and
// login queries and acknowledges commands, and streams the GSOF records the client switches on; in
// NMEA mode it streams GGA, GSA, GSV, RMC, VTG and ZDA; in SiRF mode it answers version and navigation
// parameter polls and acknowledges commands until told to switch to NMEA. It logs the frames it receives.
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace GnssDevices
{
    public enum ReceiverProtocol
    {
        DCOL,
        NMEA,
        // SiRF binary until the client switches the port to NMEA (no binary navigation output).
        SiRF
    }

    /// <summary>A DCOL or SiRF frame received from a client: its message ID and payload.</summary>
    public sealed class ReceivedFrame
    {
        public ReceivedFrame(byte id, byte[] payload)
        {
            ID = id;
            Payload = payload;
        }

        public byte ID { get; private set; }
        public byte[] Payload { get; private set; }
    }

    public class ReceiverStandIn : LoopbackServer
    {
        private readonly List<ReceivedFrame> _received = new List<ReceivedFrame>();

        /// <param name="latitude">Latitude in degrees.</param>
        /// <param name="longitude">Longitude in degrees.</param>
        /// <param name="height">Height above the ellipsoid in metres.</param>
        /// <param name="satellites">Satellites tracked and used (0 to 24, one GSOF record's worth).</param>
        public ReceiverStandIn(double latitude, double longitude, double height, int satellites, ReceiverProtocol protocol)
        {
            Latitude = latitude;
            Longitude = longitude;
            Height = height;
            Sky = new Sky(Math.Max(0, Math.Min(24, satellites)));
            Protocol = protocol;
            BatteryPercent = 80;
            EpochMs = 200;
        }

        public double Latitude { get; private set; }
        public double Longitude { get; private set; }
        public double Height { get; private set; }
        public ReceiverProtocol Protocol { get; private set; }
        internal Sky Sky { get; private set; }

        /// <summary>When set, the receiver reports that a login is needed and refuses every login answer.</summary>
        public bool DemandLogin { get; set; }

        public int BatteryPercent { get; set; }

        /// <summary>The RTX Standard correction subscription it reports (option page 92); none when either is null.</summary>
        public DateTime? RtxStart { get; set; }

        public DateTime? RtxEnd { get; set; }

        /// <summary>Time between output epochs.</summary>
        public int EpochMs { get; set; }

        /// <summary>A copy of the frames received so far, in order.</summary>
        public ReceivedFrame[] Received
        {
            get { lock (_received) { return _received.ToArray(); } }
        }

        internal void Log(ReceivedFrame frame)
        {
            lock (_received)
            {
                _received.Add(frame);
            }
        }

        protected override void Serve(TcpClient client)
        {
            client.NoDelay = true;
            new ReceiverSession(this, client).Run();
        }
    }
}
