using System;
using System.Drawing;

namespace Brimeto.MGISSDK.Utilities
{
  public class Display
  {
    /// <summary>
    /// Scale factors are relative to 96 DPI, e.g. 144 DPI gives a factor of 1.5.
    /// </summary>
    private const float DEFAULT_DPI = 96f;

    #region INITIALIZERS
    /// <summary>
    /// Initializes the Display class inferring the correct HorizontalDpi and VerticalDpi from this Graphics object.
    /// </summary>
    /// <param name="g">Graphics to retrieve Horizontal and Vertical Resolutions from</param>
    public static void Initialize(Graphics g)
    {
      // Settings are static and shared process-wide; the last Initialize call wins.
      DpiX = g.DpiX;
      DpiY = g.DpiY;
    }

    /// <summary>
    /// Initializes the Display class to scale the screen with the given resolutions.
    /// </summary>
    /// <param name="dpiX">The horizontal resolution.</param>
    /// <param name="dpiY">The vertical resolution.</param>
    public static void Initialize(float dpiX, float dpiY)
    {
      DpiX = dpiX;
      DpiY = dpiY;
    }

    /// <summary>
    /// Initializes the Display class to scale the screen with the given resolution.
    /// </summary>
    /// <param name="dpi">The resolution for both dimensions.</param>
    public static void Initialize(float dpi)
    {
      DpiX = dpi;
      DpiY = dpi;
    }
    #endregion
    #region PUBLIC STATIC PROPERTIES

    private static float _dpiX = DEFAULT_DPI;
    private static float _dpiY = DEFAULT_DPI;
    private static float _scalingX = 1.0f;
    private static float _scalingY = 1.0f;

    /// <summary>
    /// The horizontal resolution.
    /// </summary>
    public static float DpiX
    {
      get { return _dpiX; }
      set
      { 
        _dpiX = value;
        // The scale factor is kept in step with the DPI in the setter; a zero DPI makes Unscale
        // divide by zero.
        _scalingX = _dpiX / DEFAULT_DPI;
      }
    }

    /// <summary>
    /// THe vertical resolution.
    /// </summary>
    public static float DpiY
    {
      get { return _dpiY; }
      set
      {
        _dpiY = value;
        _scalingY = _dpiY / DEFAULT_DPI;
      }
    }

    /// <summary>
    /// Scale factor for the horizontal direction (used only internally by Display).
    /// </summary>
    public static float ScalingX
    {
        get { return _scalingX; }
    }

    /// <summary>
    /// Scale factor for the vertical direction (used only internally by Display).
    /// </summary>
    public static float ScalingY
    {
        get { return _scalingY; }
    }

    #endregion
    #region PUBLIC STATIC METHODS

    /// <summary>
    /// Scales a horizontal device-independent coordinate using the horizontal resolution.
    /// </summary>
    /// <param name="X">Horizontal device-independent coordinate.</param>
    /// <returns>The device-dependent X coordinate.</returns>
    public static int ScaleX(int X)
    {
      // Rounded to the nearest pixel, e.g. 10 at factor 1.5 gives 15.
      return (int)Math.Round(_scalingX * X);
    }

    /// <summary>
    /// Scales a vertical device-independent coordinate using the vertical resolution.
    /// </summary>
    /// <param name="Y">Vertical device-independent coordinate.</param>
    /// <returns>Device-dependent Y coordinate.</returns>
    public static int ScaleY(int Y)
    {
      return (int)Math.Round(_scalingY * Y);
    }

    /// <summary>
    /// Scales a horizontal device-independent coordinate using the horizontal resolution.
    /// </summary>
    /// <param name="X">Horizontal device-independent coordinate.</param>
    /// <returns>The device-dependent, floating-point X coordinate.</returns>
    public static float ScaleX(float X)
    {
        return _scalingX * X;
    }

    /// <summary>
    /// Scales a vertical device-independent coordinate using the vertical resolution.
    /// </summary>
    /// <param name="Y">Vertical device-independent coordinate.</param>
    /// <returns>The device-dependent, floating-point Y coordinate.</returns>
    public static float ScaleY(float Y)
    {
        return _scalingY * Y;
    }

    /// <summary>
    /// Converts from a horizontal device-dependent X coordinate to a horizontal device-independent X coordinate
    /// </summary>
    /// <param name="X">Device-dependent X coordinate.</param>
    /// <returns>Device-independent X coordinate.</returns>
    public static int UnscaleX(int X)
    {
      // Integer scale then unscale may not return the original value because of rounding.
      return (int)Math.Round((X / _scalingX));
    }

    /// <summary>
    /// Converts from a vertical device-dependent Y coordinate to a vertical device-independent Y coordinate
    /// </summary>
    /// <param name="Y">Device-dependent Y coordinate.</param>
    /// <returns>Device-independent Y coordinate.</returns>
    public static int UnscaleY(int Y)
    {
      return (int)Math.Round((Y / _scalingY));
    }

    /// <summary>
    /// Converts from a horizontal device-dependent X coordinate to a horizontal device-independent X coordinate
    /// </summary>
    /// <param name="X">The device-dependent X coordinate.</param>
    /// <returns>The device-independent X coordinate.</returns>
    public static float UnscaleX(float X)
    {
      return X / _scalingX;
    }

    /// <summary>
    /// Converts from a vertical device-dependent Y coordinate to a vertical device-independent Y coordinate
    /// </summary>
    /// <param name="Y">Device-dependent Y coordinate.</param>
    /// <returns>Device-independent Y coordinate.</returns>
    public static float UnscaleY(float Y)
    {
      return Y / _scalingY;
    }

    #endregion
    #region SCREEN SIZE

    /// <summary>
    /// Width of the screen in pixels; currently not determined and always 0.
    /// </summary>
    public static int ScreenWidth
    {
      // Always returns 0; callers must not use it as a real screen size.
      get { return 0; }
    }


    /// <summary>
    /// Height of the screen in pixels; currently not determined and always 0.
    /// </summary>
    public static int ScreenHeight
    {
      get { return 0; }
    }

    #endregion
  }
}
