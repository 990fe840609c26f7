/*
 * Handler signature raised by CaptureManager.StartGeometryCapture with each newly created capture
 * geometry.
 */
namespace Brimeto.MGISSDK.DataCapture
{
    public delegate void GeometryCaptureStartedEventHandler(CaptureGeometry captureGeometry);
}
