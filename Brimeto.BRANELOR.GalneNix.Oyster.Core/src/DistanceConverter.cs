using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Core
{
    /// <summary>
    /// Great-circle distances between positions given in radians.
    /// </summary>
    public static class DistanceConverter
    {
        /// <summary>
        /// Mean earth radius in kilometres.
        /// </summary>
        public const double EarthRadiusKM = 6371.0088;

        /// <summary>
        /// Haversine distance in kilometres between two latitude/longitude pairs in radians.
        /// </summary>
        public static double FromPositionKM(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double sinLat = Math.Sin((latitude2 - latitude1) / 2.0);
            double sinLon = Math.Sin((longitude2 - longitude1) / 2.0);
            double a = sinLat * sinLat + Math.Cos(latitude1) * Math.Cos(latitude2) * sinLon * sinLon;
            return 2.0 * EarthRadiusKM * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }
    }
}
