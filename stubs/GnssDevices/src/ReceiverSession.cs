// Stand-in for one connection to a GNSS receiver (see ReceiverStandIn): reads the client's DCOL
// frames, answers them as a receiver does and streams the outputs switched on for this port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace GnssDevices
{
    internal sealed class ReceiverSession
    {
        // The receiver port this connection reaches (network socket 1), as the break reply names it
        // and as APPFILE records address it.
        private const int PortId = 21;

        private readonly ReceiverStandIn _receiver;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly object _writeLock = new object();
        // GSOF record types switched on for this port.
        private readonly SortedSet<byte> _gsof = new SortedSet<byte>();
        private readonly Random _random = new Random();
        private Timer _timer;
        private int _transmission;
        // What the port speaks now: a SiRF chip switches to NMEA when told to.
        private ReceiverProtocol _protocol;
        // NMEA sentence types switched on (null: all of them).
        private HashSet<string> _nmeaTypes;
        private volatile bool _closed;

        public ReceiverSession(ReceiverStandIn receiver, TcpClient client)
        {
            _receiver = receiver;
            _client = client;
            _stream = client.GetStream();
            _protocol = receiver.Protocol;
        }

        public void Run()
        {
            if (_protocol == ReceiverProtocol.NMEA)
            {
                _timer = new Timer(OnEpoch, null, 0, _receiver.EpochMs);
            }
            try
            {
                if (_protocol == ReceiverProtocol.SiRF)
                {
                    ReadSiRFFrames();
                }
                ReadFrames();
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                Close();
            }
        }

        private void Close()
        {
            _closed = true;
            var timer = _timer;
            if (timer != null)
            {
                timer.Dispose();
            }
            _client.Close();
        }

        // DCOL framing: STX, status, ID, length (two bytes for option keys), payload, checksum, ETX.
        // Bytes outside a frame, and a frame without its ETX, are skipped; a bad checksum is refused with NAK.
        private void ReadFrames()
        {
            while (!_closed)
            {
                int b = _stream.ReadByte();
                if (b < 0)
                {
                    return;
                }
                if (b != DcolOutput.STX)
                {
                    continue;
                }
                int status = Next(), id = Next(), length = Next();
                int sum = status + id + length;
                if (id == DcolOutput.OptionKeyOperation)
                {
                    int low = Next();
                    sum += low;
                    length = (length << 8) | low;
                }
                var payload = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    payload[i] = (byte)Next();
                    sum += payload[i];
                }
                int checksum = Next(), etx = Next();
                if (etx != DcolOutput.ETX)
                {
                    // Not a frame after all: noise, dropped.
                    continue;
                }
                if (checksum != (sum & 0xFF))
                {
                    Write(new[] { DcolOutput.NAK });
                    continue;
                }
                var frame = new ReceivedFrame((byte)id, payload);
                _receiver.Log(frame);
                if (_protocol == ReceiverProtocol.DCOL)
                {
                    Answer(frame);
                }
            }
        }

        // SiRF binary framing: A0 A2, 15-bit length, payload (message ID first), 15-bit sum of the
        // payload, B0 B3. Runs until the client switches the port to NMEA.
        private void ReadSiRFFrames()
        {
            int previous = -1;
            while (!_closed && _protocol == ReceiverProtocol.SiRF)
            {
                int b = _stream.ReadByte();
                if (b < 0)
                {
                    throw new IOException("connection closed");
                }
                if (previous != 0xA0 || b != 0xA2)
                {
                    previous = b;
                    continue;
                }
                previous = -1;
                int length = (Next() << 8) | Next();
                var payload = new byte[length];
                int sum = 0;
                for (int i = 0; i < length; i++)
                {
                    payload[i] = (byte)Next();
                    sum += payload[i];
                }
                int checksum = (Next() << 8) | Next();
                if (Next() != 0xB0 || Next() != 0xB3 || length == 0 || checksum != (sum & 0x7FFF))
                {
                    continue;
                }
                var data = new byte[length - 1];
                Array.Copy(payload, 1, data, 0, data.Length);
                var frame = new ReceivedFrame(payload[0], data);
                _receiver.Log(frame);
                AnswerSiRF(frame);
            }
        }

        private void AnswerSiRF(ReceivedFrame frame)
        {
            switch (frame.ID)
            {
                case 132:   // poll software version
                    SiRFReply(6, Encoding.ASCII.GetBytes("GSW3.5.0 StandIn"));
                    break;
                case 152:   // poll navigation parameters
                    SiRFReply(19, SiRFNavigationParameters());
                    break;
                case 129:   // switch to NMEA: mode, then rate and checksum pairs GGA, GLL, GSA, GSV, RMC, VTG, MSS, -, ZDA
                    SiRFReply(11, new[] { frame.ID });
                    var types = new HashSet<string>();
                    string[] names = { "GGA", "GLL", "GSA", "GSV", "RMC", "VTG", "MSS", "", "ZDA" };
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (1 + 2 * i < frame.Payload.Length && frame.Payload[1 + 2 * i] > 0)
                        {
                            types.Add(names[i]);
                        }
                    }
                    _nmeaTypes = types;
                    _protocol = ReceiverProtocol.NMEA;
                    _timer = new Timer(OnEpoch, null, 0, _receiver.EpochMs);
                    break;
                default:    // other commands are acknowledged
                    SiRFReply(11, new[] { frame.ID });
                    break;
            }
        }

        // Message 19: sub ID, mode and mask settings; elevation mask 5 degrees, power mask 12 dB-Hz.
        private static byte[] SiRFNavigationParameters()
        {
            return new BigEndianWriter().Byte(0).Bytes(new byte[3]).Byte(0).Byte(0).Short(0)
                .Byte(0).Byte(0).Byte(0).Byte(1).Byte(0).Byte(0).Bytes(new byte[4])
                .Byte(0).Short(50).Byte(12).Bytes(new byte[4])
                .Byte(0).Byte(0).Byte(0).Bytes(new byte[4])
                .Byte(0).UInt(0).UInt(0).Byte(0).UInt(0).Byte(0).UInt(0).UInt(0)
                .Byte(0).Short(0).Short(0).Byte(0).Byte(0).Byte(0).ToArray();
        }

        private void SiRFReply(byte id, byte[] data)
        {
            var payload = new byte[data.Length + 1];
            payload[0] = id;
            data.CopyTo(payload, 1);
            int sum = Checksums.SimpleAdditive(payload, 0, payload.Length, false);
            Write(new BigEndianWriter().Byte(0xA0).Byte(0xA2).Short(payload.Length).Bytes(payload)
                .Short(sum & 0x7FFF).Byte(0xB0).Byte(0xB3).ToArray());
        }

        private int Next()
        {
            int b = _stream.ReadByte();
            if (b < 0)
            {
                throw new IOException("connection closed");
            }
            return b;
        }

        private void Answer(ReceivedFrame frame)
        {
            byte[] p = frame.Payload;
            switch (frame.ID)
            {
                case 111:   // BREAKREQ
                    Reply(110, Encoding.ASCII.GetBytes(BreakString()));
                    break;
                case 74:    // GETOPT
                    if (p.Length < 1)
                    {
                        Write(new[] { DcolOutput.NAK });
                        break;
                    }
                    Reply(75, DcolOutput.OptionPage(p[0], PortId, true, _receiver.RtxStart, _receiver.RtxEnd));
                    break;
                case 65:    // GETADSTAT
                    Reply(65, DcolOutput.ADStat(_receiver.BatteryPercent));
                    break;
                case 8:     // GETSTAT1
                    Reply(9, DcolOutput.RecStat1());
                    break;
                case 182:   // GETCHALLENGERESPONSE
                    AnswerLogin(p);
                    break;
                case 100:   // APPFILE
                    ApplyAppFile(p);
                    Write(new[] { DcolOutput.ACK });
                    break;
                case 88:    // RESETRCVR: acknowledge, then restart, which drops the connection
                case 90:    // PWRDWN: acknowledge, then switch off
                    Write(new[] { DcolOutput.ACK });
                    // Shutting down takes the receiver a moment; output stops at once.
                    lock (_gsof)
                    {
                        _gsof.Clear();
                    }
                    Thread.Sleep(500);
                    Close();
                    break;
                case DcolOutput.OptionKeyOperation:
                    // Option keys are the maker's secret: this stand-in can check none, so it installs none.
                    Write(new[] { DcolOutput.NAK });
                    break;
                case 73:    // COMMOUT
                case 79:    // SETIDLE
                case 82:    // RTKCTRL
                case 83:    // CHANNELCONTROL
                case 132:   // PIPE
                case 153:   // GENERALMSG (corrections)
                case 163:   // SBASCONTROL
                case 173:   // OMNISTAR configuration (no L-band hardware here)
                    Write(new[] { DcolOutput.ACK });
                    break;
                default:
                    Write(new[] { DcolOutput.NAK });
                    break;
            }
        }

        // The login check: key status 1 means no login is needed; with DemandLogin set the receiver
        // hands out a challenge and, holding no secret to check an answer with, fails every answer.
        private void AnswerLogin(byte[] p)
        {
            int request = p.Length > 0 ? p[0] : -1;
            switch (request)
            {
                case 4:
                    Reply(182, new byte[] { 5, (byte)(_receiver.DemandLogin ? 0 : 1), 0, 0 });
                    break;
                case 0:
                    var challenge = new byte[16];
                    challenge[0] = 1;
                    _random.NextBytes(new Span<byte>(challenge, 1, 15));
                    Reply(182, challenge);
                    break;
                case 2:
                    Reply(182, new byte[] { 3, 0, 0, 0 });
                    break;
                default:
                    Write(new[] { DcolOutput.NAK });
                    break;
            }
        }

        // APPFILE: 7 header bytes, then records of type, length, data. Output-message records (type 7)
        // are message type, port, frequency, 0, GSOF subtype; frequency 0 or message type 0/255
        // switches outputs off.
        private void ApplyAppFile(byte[] p)
        {
            int i = 7;
            while (i + 1 < p.Length)
            {
                int type = p[i], length = p[i + 1];
                if (type == 7 && length >= 5 && i + 6 < p.Length)
                {
                    int message = p[i + 2], port = p[i + 3], frequency = p[i + 4], subtype = p[i + 6];
                    lock (_gsof)
                    {
                        if (message == 0 || (message == 255 && port == PortId))
                        {
                            _gsof.Clear();
                        }
                        else if (message == 10 && port == PortId)
                        {
                            if (frequency == 0)
                            {
                                _gsof.Remove((byte)subtype);
                            }
                            else
                            {
                                _gsof.Add((byte)subtype);
                            }
                        }
                    }
                }
                i += 2 + length;
            }
            lock (_gsof)
            {
                if (_gsof.Count > 0 && _timer == null)
                {
                    _timer = new Timer(OnEpoch, null, 0, _receiver.EpochMs);
                }
            }
        }

        private void OnEpoch(object state)
        {
            if (_closed)
            {
                return;
            }
            try
            {
                var utc = DateTime.UtcNow;
                if (_protocol == ReceiverProtocol.NMEA)
                {
                    foreach (var s in NmeaOutput.Epoch(_receiver.Latitude, _receiver.Longitude, _receiver.Height, _receiver.Sky, utc))
                    {
                        if (_nmeaTypes == null || _nmeaTypes.Contains(s.Substring(3, 3)))
                        {
                            Write(Encoding.ASCII.GetBytes(s));
                        }
                    }
                    return;
                }
                byte[] types;
                lock (_gsof)
                {
                    types = new byte[_gsof.Count];
                    _gsof.CopyTo(types);
                }
                // Sigmas (12) go last: they close an epoch.
                Array.Sort(types, (a, b) => (a == 12 ? 1 : 0) - (b == 12 ? 1 : 0));
                foreach (byte type in types)
                {
                    if (type == 48)
                    {
                        foreach (var page in DcolOutput.GsofSatellitePages(_receiver.Sky))
                        {
                            Write(DcolOutput.GsofPacket(_transmission++, type, page));
                        }
                        continue;
                    }
                    byte[] body = DcolOutput.GsofRecord(type, _receiver.Latitude, _receiver.Longitude, _receiver.Height, _receiver.Sky, utc);
                    if (body != null)
                    {
                        Write(DcolOutput.GsofPacket(_transmission++, type, body));
                    }
                }
            }
            catch (Exception)
            {
                Close();
            }
        }

        // The version string BREAKRET carries.
        private string BreakString()
        {
            return "PRODUCT,StandIn;VERSION,5.10;COMM PORT," + PortId + ";SERIAL,SI" + _receiver.Port.ToString("000000");
        }

        private void Reply(byte id, byte[] payload)
        {
            Write(DcolOutput.Frame(id, payload));
        }

        private void Write(byte[] bytes)
        {
            lock (_writeLock)
            {
                if (_closed)
                {
                    return;
                }
                try
                {
                    _stream.Write(bytes, 0, bytes.Length);
                }
                catch (IOException)
                {
                    _closed = true;
                }
                catch (ObjectDisposedException)
                {
                    _closed = true;
                }
            }
        }
    }
}
