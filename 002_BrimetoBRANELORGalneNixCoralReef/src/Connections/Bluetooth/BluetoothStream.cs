using System;
using System.IO;
using Android.Bluetooth;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth
{
    /// <summary>
    /// A stream over a connected RFCOMM socket: reads come from its input stream and block until
    /// data arrives, writes go to its output stream. Disposing closes the socket.
    /// </summary>
    public class BluetoothStream : Stream
    {
        private BluetoothSocket _socket;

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
            return Socket.InputStream.Read(buffer, offset, count);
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
