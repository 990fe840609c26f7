/*
 * Handler signature carrying a sender and a Boolean incremental flag.
 */
using System;

namespace Brimeto.MGISSDK.DataCapture
{
    public delegate void CaptureGeometryChangedEventHandler(object sender, Boolean incremental);
}
