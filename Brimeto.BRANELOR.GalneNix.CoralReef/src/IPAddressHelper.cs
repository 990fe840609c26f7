using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Brimeto.BRANELOR.GalneNix.CoralReef
{
    /// <summary>
    /// Turns a URI's host or a host name into an IP address: a literal address as it is, a name
    /// through DNS (IPv4 preferred). Null when the name does not resolve.
    /// </summary>
    public static class IPAddressHelper
    {
        public static IPAddress FromUri(Uri uri)
        {
            return FromHost(uri.Host);
        }

        public static IPAddress FromHost(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return null;
            }

            IPAddress address;
            if (IPAddress.TryParse(host.Trim('[', ']'), out address))
            {
                return address;
            }

            try
            {
                var addresses = Dns.GetHostAddresses(host);
                return addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)
                       ?? addresses.FirstOrDefault();
            }
            catch (SocketException)
            {
                return null;
            }
        }
    }
}
