using System;
using System.Linq;
using System.Net;
using System.Text;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Core;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;
using GnssDevices;
using Xunit;
using static Tests.Gnss.ConnectionTests;

namespace Tests.Gnss
{
    // NTRIP source table and mountpoint against the caster stand-in; corrections into the receiver.
    public class NtripTests
    {
        /// <summary>
        /// FAR is listed first, so getting NEAR first proves the table was sorted. NEAR lies about
        /// 0.03 degrees from the test position in each axis.
        /// </summary>
        internal static readonly string[] Table =
        {
            "STR;FAR;Far Away;RTCM 3.2;1004(1);2;GPS;NET;NZL;-36.85;174.76;0;0;sNTRIP;none;B;N;4800;",
            "STR;NEAR;Christchurch;RTCM 3.2;1004(1);2;GPS;NET;NZL;-43.53;172.63;0;0;sNTRIP;none;B;N;4800;",
        };

        [Fact]
        public void SourceTableComesSortedByDistanceAndMountpointStreams()
        {
            byte[] corrections = { 0xD3, 0x00, 0x13, 0x3E, 0xD0 };
            using var caster = new CasterStandIn(Table, corrections);
            caster.Start();
            var uri = new Uri("http://127.0.0.1:" + caster.Port);

            NTRIPSourceTable table = null;
            using var tableRequest = new NTRIPSourceTableRequest();
            tableRequest.SourceTableReceived += t => table = t;
            // Position is given in radians.
            Assert.True(tableRequest.Start(uri, -43.5 * Math.PI / 180, 172.6 * Math.PI / 180));
            Assert.True(WaitFor(() => table != null));
            Assert.Equal(new[] { "NEAR", "FAR" }, table.Entries.Select(e => e.MountPoint));
            // 0.03 degrees of latitude is about 3.3 km. 0.03 degrees of longitude at 43.5 degrees
            // south is about 2.4 km. Together that is about 4 km.
            Assert.True(table.Entries[0].DistanceKM < 10);

            IConnection source = null;
            var bytes = new System.Collections.Generic.List<byte>();
            using var mount = new NTRIPSourceConnectionRequest();
            // Subscribes inside the handler, before any source data is taken.
            mount.SourceConnectionReceived += c => { source = c; c.DataBufferReceived += b => { lock (bytes) bytes.AddRange(b); }; };
            Assert.True(mount.Start(uri, "NEAR", "user", "pass"));
            Assert.True(WaitFor(() => { lock (bytes) return bytes.Count >= corrections.Length; }));
            try
            {
                // Only the tail is checked, so anything delivered ahead of the corrections is
                // allowed.
                lock (bytes) Assert.EndsWith(Convert.ToHexString(corrections), Convert.ToHexString(bytes.ToArray()));
                Assert.Contains("GET /NEAR", caster.Received);
                // Basic authorization is the Base64 of "user:pass".
                Assert.Contains("Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:pass")), caster.Received);
            }
            finally
            {
                source.Close();
            }
        }

        [Fact]
        public void InternetSourceMovesCorrectionsIntoTheReceiverAndGgaToTheCaster()
        {
            // 600 bytes need at least three messages at 250 each: 250 + 250 + 100.
            byte[] corrections = Enumerable.Range(0, 600).Select(i => (byte)(i * 7)).ToArray();
            using var caster = new CasterStandIn(Table, corrections);
            caster.Start();
            using var s = new DcolEngineTests.Session();
            Assert.True(WaitFor(() => s.Info != null, 15000));
            var entry = NTRIPSourceTableEntry.FromString(Table[1]);
            // With RequiresPosition set, the engine should send GGA to the caster, as checked
            // below.
            entry.RequiresPosition = true;
            var settings = new RealtimeSettings(new RTCSettings { Source = RTCSourceType.Internet });
            settings.InternetSettings = new RTCSettingsInternet(SourceBaseType.Auto, new Uri("http://127.0.0.1:" + caster.Port),
                new SettingsNTRIP(entry, "user", "pass"));
            s.Engine.RealtimeSettings = settings;

            // GENERALMSG carries the caster's bytes to the receiver, each byte inverted, at most 250 to a message.
            Assert.True(WaitFor(() => Convert.ToHexString(s.Sent(153).SelectMany(f => f.Payload.Skip(1)).Select(b => (byte)~b).ToArray())
                .Contains(Convert.ToHexString(corrections)), 15000));
            // Each payload is one leading byte plus 1 to 250 data bytes.
            Assert.All(s.Sent(153), f => Assert.InRange(f.Payload.Length, 2, 251));
            Assert.True(WaitFor(() => caster.Received.Contains("$GPGGA,"), 15000));
            Assert.Contains("GET /NEAR", caster.Received);
        }

        [Fact]
        public void UnknownMountpointIsNoConnection()
        {
            using var caster = new CasterStandIn(Table, new byte[0]);
            caster.Start();
            var results = new System.Collections.Generic.List<NTRIPRequestResponse>();
            IConnection source = null;
            using var mount = new NTRIPSourceConnectionRequest();
            mount.RequestCompleted += (r, text) => { lock (results) results.Add(r); };
            mount.SourceConnectionReceived += c => source = c;
            // Null user and password request the mountpoint without credentials.
            Assert.True(mount.Start(new Uri("http://127.0.0.1:" + caster.Port), "NOPE", null, null));
            Assert.True(WaitFor(() => { lock (results) return results.Contains(NTRIPRequestResponse.NoConnection); }));
            Assert.Null(source);
            // An unknown mountpoint gives both UnknownResponse and NoConnection, and never a
            // source.
            Assert.Contains(NTRIPRequestResponse.UnknownResponse, results);
        }
    }
}
