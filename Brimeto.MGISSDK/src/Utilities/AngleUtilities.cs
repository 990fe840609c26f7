using System;

namespace Brimeto.MGISSDK.Utilities
{
  /// <summary>
  /// Utility class for angle calculation.
  /// </summary>
  public class AngleUtilities
  {
    /// <summary>
    /// Normalizes the specified angle given a specified lower limit (the upper limit is the 
    /// specified lower limit plus 2*PI).
    /// </summary>
    /// <param name="angle">The angle to normalize.</param>
    /// <param name="lowerLimit">The lower limit to normalize with regard to.</param>
    /// <returns>The normalized angle.</returns>
    public static double NormalizeAngle(double angle, double lowerLimit)
    {
      double TWO_PI = 2.0 * Math.PI;

      // Shifting by the lower limit lets one modulo serve any range [lowerLimit, lowerLimit +
      // 2*PI).
      angle -= lowerLimit;
      angle %= TWO_PI;

      // The C# remainder keeps the sign of the dividend, so negative results need one full turn
      // added, e.g. -PI/2 becomes 3*PI/2.
      if (angle < 0.0)
        angle += TWO_PI;

      angle += lowerLimit;

      return angle;
    }

    /// <summary>
    /// Normalizes the specified angle between [0, 2*PI].
    /// </summary>
    /// <param name="angle">The angle to normalize.</param>
    /// <returns>The normalized angle.</returns>
    public static double NormalizeAngle(double angle)
    {
      // The result lies in [0, 2*PI); 2*PI itself maps to 0.
      double TWO_PI = 2.0 * Math.PI;

      angle %= TWO_PI;
      if (angle < 0.0)
        angle += TWO_PI;

      return angle;
    }

    /// <summary>
    /// Given 2 points in radians compute how far apart they are in a simple vectoral way.
    /// Not valid for longitude spans of 180 degrees or more.  Mainly used for approximations 
    /// from PositionLocation's in storage (so it is NOT safe to change behavior of this as it 
    /// would change the semantics of the X and Y stored).
    /// </summary>
    /// <param name="latitude1">Latitude of first point.</param>
    /// <param name="longitude1">Longitude of first point.</param>
    /// <param name="latitude2">Latitude of second point.</param>
    /// <param name="longitude2">Longitude of second point.</param>
    /// <returns>A rough approximation of the distance between these 2 points. For far away 
    /// points near the poles will be a bit off from actual or correct geodesic distance.</returns>
    public static double ApproximateDistanceBetween(double latitude1, double longitude1, double latitude2, double longitude2)
    {
      double deltaLongValue = longitude2 - longitude1;
      double deltaLatValue = latitude2 - latitude1;

      // Longitude spans shrink with the cosine of the mean latitude, e.g. at 60 degrees a
      // longitude delta counts half.
      deltaLongValue *= Math.Cos((latitude1 + latitude2) / 2);
      // Both deltas are radians scaled by this fixed radius to give metres; changing it changes
      // stored distances.
      deltaLongValue *= 6378388.0;
      deltaLatValue *= 6378388.0;

      return Math.Sqrt((deltaLongValue * deltaLongValue) + (deltaLatValue * deltaLatValue));
    }

    /// <summary>
    /// Normalizes the latitude value to the range [-PI/2, PI/2].
    /// The input should be either between -PI and PI, or between -PI/2 and PI/2, otherwise 
    /// the point will flip to the other pole.
    /// </summary>
    /// <param name="latitude">The latitude to normalize, in radians.</param>
    /// <returns>The normalized lat angle in [-PI/2, PI/2].</returns>
    public static double NormalizeLatitude(double latitude)
    {
      // Working on the absolute value keeps the remainder positive, and the sign is restored
      // afterwards.
      bool isNegative = latitude < 0.0;
      if (isNegative)
        latitude = -latitude;

      latitude %= Math.PI;

      // Values past PI/2 are folded by subtracting PI, e.g. 2*PI/3 becomes -PI/3 before the sign
      // is restored.
      if (latitude > Math.PI / 2)
        latitude -= Math.PI;

      if (isNegative)
        latitude = -latitude;

      return latitude;
    }

    /// <summary>
    /// Normalize a longitude in a -PI to PI range.
    /// </summary>
    /// <param name="longitude">The longitude to normalize.</param>
    /// <returns>The normalized longitude.</returns>
    public static double NormalizeLongitude(double longitude)
    {
      // PI is kept as PI because the general normalisation would map it to -PI.
      if (longitude == Math.PI)
        return Math.PI;
      else
        return AngleUtilities.NormalizeAngle(longitude, -Math.PI);
    }


    
  }
}
