using System;
using System.IO;
using System.Threading.Tasks;
using Android.Bluetooth;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth
{
    /// <summary>
    /// A stream over a connected RFCOMM socket: reads come from its input stream and throw
    /// TimeoutException when nothing came within 250 ms, writes go to its output stream.
    /// Disposing closes the socket.
    /// </summary>
    public class BluetoothStream : Stream
    {
        private const int ReadTimeoutMs = 250;
        private BluetoothSocket _socket;
        private byte[] _readBuffer;
        private Task<int> _read;

        public BluetoothStream(BluetoothSocket socket)
        {
            _socket = socket;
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
            // The socket's read blocks until data arrives, so it is waited for at most ReadTimeoutMs;
            // a read still waiting is taken up by the next call.
            if (_read == null)
            {
                _readBuffer = new byte[count];
                _read = Socket.InputStream.ReadAsync(_readBuffer, 0, count);
            }
            if (!_read.Wait(ReadTimeoutMs))
            {
                throw new TimeoutException();
            }
            var read = _read.Result;
            _read = null;
            Array.Copy(_readBuffer, 0, buffer, offset, read);
            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Socket.OutputStream.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            Socket.OutputStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        private BluetoothSocket Socket
        {
            get
            {
                if (_socket == null)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                return _socket;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _socket != null)
            {
                _socket.Close();
                _socket = null;
            }

            base.Dispose(disposing);
        }
    }
}
