// Stand-in for an NTRIP caster: a TCP server on 127.0.0.1. "GET /" (or an unknown mountpoint) gets
// the source table built from the STR lines it is given; a known mountpoint gets "ICY 200 OK" and
// then the correction bytes it is given. It records what clients send (requests, then GGA lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace GnssDevices
{
    public class CasterStandIn : LoopbackServer
    {
        private readonly List<string> _strLines;
        private readonly byte[] _corrections;
        private readonly StringBuilder _received = new StringBuilder();

        /// <param name="strLines">Source-table lines ("STR;mountpoint;...").</param>
        /// <param name="corrections">The bytes a mountpoint streams after its header.</param>
        public CasterStandIn(IEnumerable<string> strLines, byte[] corrections)
        {
            _strLines = new List<string>(strLines);
            _corrections = corrections;
        }

        /// <summary>Everything clients have sent so far, as text.</summary>
        public string Received
        {
            get { lock (_received) { return _received.ToString(); } }
        }

        protected override void Serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                string request = ReadLine(stream);
                // The request header ends with an empty line.
                string line;
                while ((line = ReadLine(stream)) != null && line.Length > 0)
                {
                }
                if (request == null)
                {
                    return;
                }
                string[] parts = request.Split(' ');
                string mountpoint = parts.Length > 1 ? parts[1].TrimStart('/') : "";
                if (mountpoint.Length > 0 && HasMountpoint(mountpoint))
                {
                    Write(stream, Encoding.ASCII.GetBytes("ICY 200 OK\r\n"));
                    Write(stream, _corrections);
                    // The client stays connected and may send its position (GGA) back.
                    while (ReadLine(stream) != null)
                    {
                    }
                    return;
                }
                // NTRIP 1.0 answers the root, and an unknown mountpoint, with the source table.
                var table = new StringBuilder();
                foreach (string str in _strLines)
                {
                    table.Append(str).Append("\r\n");
                }
                table.Append("ENDSOURCETABLE\r\n");
                string header = "SOURCETABLE 200 OK\r\nServer: NTRIP caster stand-in\r\nContent-Type: text/plain\r\nContent-Length: "
                    + table.Length + "\r\n\r\n";
                Write(stream, Encoding.ASCII.GetBytes(header + table));
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                client.Close();
            }
        }

        private bool HasMountpoint(string mountpoint)
        {
            foreach (string str in _strLines)
            {
                string[] fields = str.Split(';');
                if (fields.Length > 1 && fields[0] == "STR" && fields[1] == mountpoint)
                {
                    return true;
                }
            }
            return false;
        }

        // Reads one CRLF- or LF-ended line, recording it; null at the end of the stream.
        private string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return line.Length > 0 ? Record(line.ToString()) : null;
                }
                if (b == '\n')
                {
                    return Record(line.ToString().TrimEnd('\r'));
                }
                line.Append((char)b);
            }
        }

        private string Record(string line)
        {
            lock (_received)
            {
                _received.Append(line).Append('\n');
            }
            return line;
        }

        private static void Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }
    }
}
