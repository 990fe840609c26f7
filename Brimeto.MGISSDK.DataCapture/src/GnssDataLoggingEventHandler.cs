/*
 * Handler signature receiving a GNSS log file name; CaptureManager passes it without directory.
 */
namespace Brimeto.MGISSDK.DataCapture
{
    public delegate void GnssDataLoggingEventHandler(string filename);
}
