// The TCP server the GNSS stand-ins share: it listens on 127.0.0.1, accepts clients on a thread of
// its own and serves each one on another; Stop closes the listener and every client.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GnssDevices
{
    public abstract class LoopbackServer : IDisposable
    {
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TcpListener _listener;

        /// <summary>The TCP port it listens on, on 127.0.0.1 (0 until started).</summary>
        public int Port { get; private set; }

        public void Start()
        {
            Start(0);
        }

        /// <param name="port">The port to listen on; 0 takes any free one.</param>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = GetType().Name }.Start(_listener);
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener != null)
            {
                listener.Stop();
            }
            lock (_clients)
            {
                foreach (var client in _clients)
                {
                    client.Close();
                }
                _clients.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>Serves one client, on a thread of its own, until it goes.</summary>
        protected abstract void Serve(TcpClient client);

        private void AcceptLoop(object state)
        {
            var listener = (TcpListener)state;
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (_clients)
                    {
                        _clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true, Name = GetType().Name + " session" }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
