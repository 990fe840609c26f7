/*
 * Handler signature receiving each GnssPosition that CaptureManager passes on after handling it.
 */
using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.DataCapture
{
    public delegate void PositionLoggedPositionEventHandler(GnssPosition gnssPosition);
}
