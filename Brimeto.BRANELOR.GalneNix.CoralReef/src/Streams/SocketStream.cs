using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Streams
{
    /// <summary>
    /// A stream over a connected TCP socket. Read waits at most ReadTimeout and returns 0 when
    /// nothing came; a socket closed by the peer throws, which ends a StreamConnection.
    /// </summary>
    public class SocketStream : Stream
    {
        /// <summary>
        /// Null once disposed. CanRead and CanWrite then report false, and Read and Write throw
        /// ObjectDisposedException.
        /// </summary>
        private Socket _socket;

        public SocketStream(Socket socket)
        {
            _socket = socket;
            // Each Read waits 250 ms by default.
            ReadTimeout = 250;
        }

        /// <summary>
        /// Connects to the address and port.
        /// </summary>
        public SocketStream(IPAddress address, int port)
            : this(new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
        {
            try
            {
                _socket.Connect(address, port);
            }
            catch
            {
                // This constructor made the socket and no stream is returned to dispose it, so it
                // is closed here before rethrowing.
                _socket.Close();
                throw;
            }
        }

        public override bool CanRead
        {
            get { return _socket != null; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return _socket != null; }
        }

        public override bool CanTimeout
        {
            get { return true; }
        }

        /// <summary>
        /// In milliseconds. Read multiplies by 1000 for Poll, so 250 gives 250000 µs.
        /// </summary>
        public override int ReadTimeout { get; set; }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Copied to a local so a concurrent Dispose that nulls the field cannot cause a null
            // dereference between the check and the use.
            var socket = _socket;
            if (socket == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            // On timeout Read returns 0 instead of blocking. A negative ReadTimeout gives a
            // negative Poll time, which waits indefinitely. Values above 2147483 overflow the
            // multiplication.
            if (!socket.Poll(ReadTimeout * 1000, SelectMode.SelectRead))
            {
                return 0;
            }

            int read = socket.Receive(buffer, offset, count, SocketFlags.None);
            // Poll reported readable but nothing arrived, which means the peer closed. A
            // zero-count request is not treated as closed.
            if (read == 0 && count > 0)
            {
                throw new EndOfStreamException("The connection was closed by the remote end.");
            }

            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            var socket = _socket;
            if (socket == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            // Send may take fewer bytes than asked, so this loops until all of them are written.
            while (count > 0)
            {
                int sent = socket.Send(buffer, offset, count, SocketFlags.None);
                offset += sent;
                count -= sent;
            }
        }

        /// <summary>
        /// There is nothing to flush, because Write hands bytes straight to the socket.
        /// </summary>
        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            var socket = _socket;
            // Cleared first, so a second Dispose, or a Read or Write during disposal, finds null.
            _socket = null;
            if (disposing && socket != null)
            {
                try
                {
                    // Shutdown throws when the socket is no longer connected. That is ignored so
                    // Close still runs.
                    socket.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException)
                {
                }

                socket.Close();
            }

            base.Dispose(disposing);
        }
    }
}
