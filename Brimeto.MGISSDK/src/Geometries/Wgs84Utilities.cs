using System;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// Some utilities.
    /// </summary>
    public static class Wgs84Utilities
    {
        /// <summary>WGS-84 semi-major axis of ellipsoid, in meters</summary>
        public const Double Wgs84SemiMajorAxis = 6378137.0;
        /// <summary>WGS-84 semi-minor axis of ellipsoid, in meters</summary>
        public const Double Wgs84SemiMinorAxis = 6356752.3142;
        /// <summary>Square of eccentricity of WGS-84 ellipse</summary>
        public const Double Wgs84EccentricitySq = 0.00669438000426082700;
        /// <summary>The mathematical value of Pi</summary>
        public const double Wgs84Pi = 3.1415926535898;
        /// <summary>Small value</summary>
        public const Double SmallDouble = 2.22507E-307;

        /// <summary> Converts via equations to XYZ, given Lat/Lon/Hgt
        /// </summary>
        /// <param name="latitude">Latitude in rads.</param>
        /// <param name="longitude">Longitude in rads.</param>
        /// <param name="altitude">Altitude (height) in meters.</param>
        /// <param name="x">ECEF X in meters (return value).</param>
        /// <param name="y">ECEF Y in meters (return value).</param>
        /// <param name="z">ECEF Z in meters (return value).</param>
        public static void LLHToXYZ(double latitude, double longitude, double altitude, out double x, out double y, out double z)
        {
            Double sinlat = Math.Sin(latitude);
            Double coslat = Math.Cos(latitude);
            // N is the prime-vertical radius of curvature; at the equator it equals the semi-major
            // axis, 6378137 m.
            Double N = Wgs84SemiMajorAxis / (Math.Sqrt(1.0 - Wgs84EccentricitySq * sinlat * sinlat));

            x = (N + altitude) * coslat * Math.Cos(longitude);
            y = (N + altitude) * coslat * Math.Sin(longitude);
            // b²/a² equals 1 minus e², which scales N down for the Z axis.
            z = (N * (Wgs84SemiMinorAxis * Wgs84SemiMinorAxis / (Wgs84SemiMajorAxis * Wgs84SemiMajorAxis)) + altitude) * sinlat;
        }

        /// <summary> Converts via equations to Lat/Lon/Hgt, given X,Y,Z
        /// </summary>
        /// <param name="x">ECEF X in meters.</param>
        /// <param name="y">ECEF Y in meters.</param>
        /// <param name="z">ECEF Z in meters.</param>
        /// <param name="latitude">Latitude in rads (return value).</param>
        /// <param name="longitude">Longitude in rads (return value).</param>
        /// <param name="altitude">Altitude (height) in meters (return value).</param>
        public static void XYZToLLH(double x, double y, double z, out double latitude, out double longitude, out double altitude)
        {
            Double rLambda, rRho, rRadius, N_phi, rDeltaLat;
            Double rRho_sq, sinPhi;
            Double temp;
            Double rLat;

            // Atan2 already returns a value in −π..π, so the check below only guards the rounding
            // of Wgs84Pi.
            rLambda = Math.Atan2(y, x);
            if (rLambda > Wgs84Pi)
                rLambda = rLambda - 2 * Wgs84Pi;

            rRho_sq = x * x + y * y;
            // Very small horizontal distances are treated as zero, which puts the point on the
            // polar axis.
            if (rRho_sq > SmallDouble)
                rRho = Math.Sqrt(rRho_sq);
            else
                rRho = 0;

            rRadius = Math.Sqrt(rRho * rRho + z * z);

            // The geocentric latitude is the starting guess for the iteration.
            temp = Math.Atan2(z, rRho);
            if (temp > Wgs84Pi / 2)
                temp -= 2 * Wgs84Pi;
            rLat = temp;

            rDeltaLat = 10.0;
            do
            {
                sinPhi = Math.Sin(rLat);
                N_phi = Wgs84SemiMajorAxis / Math.Sqrt(1 - Wgs84EccentricitySq * sinPhi * sinPhi);
                rDeltaLat = -Math.Sin(rLat - temp) + Wgs84EccentricitySq * N_phi * sinPhi * Math.Cos(rLat) / rRadius;
                rLat = rLat + rDeltaLat;
            } while (Math.Abs(rDeltaLat) > 1.0e-4 / Wgs84SemiMajorAxis);

            sinPhi = Math.Sin(rLat);
            N_phi = Wgs84SemiMajorAxis / Math.Sqrt(1 - Wgs84EccentricitySq * sinPhi * sinPhi);

            // Above 45° the height comes from Z, below it from the horizontal distance, so the
            // division is never by a cosine or sine near zero.
            if (Math.Abs(rLat) > Wgs84Pi / 4)
                altitude = z / sinPhi - N_phi * (Wgs84SemiMinorAxis * Wgs84SemiMinorAxis / (Wgs84SemiMajorAxis * Wgs84SemiMajorAxis));
            else
                altitude = rRho / Math.Cos(rLat) - N_phi;

            latitude = rLat;
            longitude = rLambda;
        }

        /// <summary>Converts Cov array from XYZ to LLH
        /// </summary>
        /// <param name="latitude">Latitude in rads (which the covariates are computed/rotated to).</param>
        /// <param name="longitude">Longitude in rads (which the covariates are computed/rotated to).</param>
        /// <param name="covXYZ">ECEF covariance matrix.</param>
        /// <param name="covLLA">ECEF covariance matrix rotated to LLH</param>
        public static void CovXYZToLLH(double latitude, double longitude, double[,] covXYZ, ref double[,] covLLA)
        {
            Int32 i;
            Int32 j;
            Int32 k;
            Double temp;
            Double[,] jacobian = new Double[3, 3];
            Double[,] temp33 = new Double[3, 3];

            // The rotation rows are the north, east and up directions, so the result is a local
            // north/east/up covariance.
            ComputeJacobian(latitude, longitude, ref jacobian);

            // form Q'*P*Q
            for (i = 0; i < 3; i++)
            {
                for (j = 0; j < 3; j++)
                {
                    temp = 0;
                    for (k = 0; k < 3; k++)
                    {
                        temp += jacobian[i, k] * covXYZ[k, j];
                    }
                    temp33[i, j] = temp;
                }
            }

            // The result is symmetric, so only the upper triangle is computed and mirrored to the
            // lower half.
            for (i = 0; i < 3; i++)
                for (j = i; j < 3; j++)
                {
                    temp = 0;
                    for (k = 0; k < 3; k++)
                    {
                        temp += temp33[i, k] * jacobian[j, k];
                    }
                    covLLA[i, j] = temp;
                    if (i != j)
                    {
                        covLLA[j, i] = covLLA[i, j];
                    }
                }
        }

        /// <summary>Computes error ellipse info.
        /// </summary>
        /// <param name="covNEU">NEU covariance matrix.</param>
        /// <param name="orientation">Orientation of Ellipse.</param>
        /// <param name="semiMajorAxis">Semi-Major Axis of Ellipse.</param>
        /// <param name="semiMinorAxis">Semi-Minor Axis of Ellipse.</param>
        public static void ComputeErrorEllipse(double[,] covNEU, out double orientation, out double semiMajorAxis, out double semiMinorAxis)
        {
            double P33;
            Double dtemp, dtemp1;

            P33 = covNEU[1, 1] + covNEU[0, 0];
            dtemp = covNEU[1, 1] - covNEU[0, 0];
            dtemp1 = covNEU[0, 1] * covNEU[0, 1];

            // Estimate for the error ellipse
            double smaSquared = .5 * P33 + Math.Sqrt(0.25 * dtemp * dtemp + dtemp1);

            double semiMajorAxisSq;
            // Rounding can make a tiny eigenvalue negative; it is clamped to zero before the
            // square root.
            if (smaSquared > 0)
                semiMajorAxisSq = smaSquared;
            else
                semiMajorAxisSq = 0;

            // Estimate for the error ellipse
            double smiSquared = .5 * P33 - Math.Sqrt(0.25 * dtemp * dtemp + dtemp1);
            double semiMinorAxisSq;
            if (smiSquared > 0)
                semiMinorAxisSq = smiSquared;
            else
                semiMinorAxisSq = 0;

            semiMajorAxis = Math.Sqrt(semiMajorAxisSq);
            semiMinorAxis = Math.Sqrt(semiMinorAxisSq);

            // Ratio between eigenvector elements associated
            // with largest eigenvalue and the Y-component.
            // Used to determine orientation.

            dtemp = covNEU[1, 1] - covNEU[0, 0];
            // When the north and east variances are nearly equal the angle is treated as 0.
            if (Math.Abs(dtemp) > 1e-10)
                orientation = -0.5 * Math.Atan2((2.0 * covNEU[0, 1]), (dtemp));
            else
                orientation = 0;

            // Negative angles are shifted by π, so the orientation lies between 0 and π.
            if (orientation < 0)
            {
                orientation += Wgs84Pi;
            }
        }

        private static void ComputeJacobian(double latitude, double longitude, ref double[,] jacobian)
        {
            // Rows are the north, east and up directions in ECEF
            double slat, clat, slon, clon;
            slat = Math.Sin(latitude);
            clat = Math.Cos(latitude);
            slon = Math.Sin(longitude);
            clon = Math.Cos(longitude);

            jacobian[0, 0] = -slat * clon;
            jacobian[0, 1] = -slat * slon;
            jacobian[0, 2] = clat;

            jacobian[1, 0] = -slon;
            jacobian[1, 1] = clon;
            jacobian[1, 2] = 0;

            jacobian[2, 0] = clat * clon;
            jacobian[2, 1] = clat * slon;
            jacobian[2, 2] = slat;
        }
    }
}
