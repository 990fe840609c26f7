/*
 * Handler signature for CaptureManager.PositionLogged, which passes whether the construction used
 * the position.
 */
using System;

namespace Brimeto.MGISSDK.DataCapture
{
    public delegate void PositionLoggedEventHandler(Boolean requiredAccuracyMet);
}
