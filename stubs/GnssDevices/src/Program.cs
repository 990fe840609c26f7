// The GNSS receiver stand-in on its own: starts a ReceiverStandIn, prints the port it listens on at 127.0.0.1
// and serves until its standard input ends.
using System;
using System.Globalization;

namespace GnssDevices
{
    public static class Program
    {
        /// <summary>
        /// usage: GnssDevices DCOL|NMEA|SiRF LATITUDE LONGITUDE HEIGHT SATELLITES [PORT] (degrees and metres; PORT 0 or
        /// none takes a free one)
        /// </summary>
        public static void Main(string[] args)
        {
            var protocol = (ReceiverProtocol)Enum.Parse(typeof(ReceiverProtocol), args[0], true);
            using (var receiver = new ReceiverStandIn(double.Parse(args[1], CultureInfo.InvariantCulture), double.Parse(args[2], CultureInfo.InvariantCulture),
                double.Parse(args[3], CultureInfo.InvariantCulture), int.Parse(args[4]), protocol))
            {
                receiver.Start(args.Length > 5 ? int.Parse(args[5]) : 0);
                Console.WriteLine("{0} receiver at 127.0.0.1:{1}", protocol, receiver.Port);
                Console.In.ReadToEnd();
            }
        }
    }
}
