using System;
using System.Collections.Generic;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// Contains various methods to calculate distances from Geometry objects to Coordinate
    /// objects or other Geometry objects.
    /// </summary>
    public class DistanceAreaCalculator
    {
        #region Distance Calculations

        /// <summary>
        /// Calculates the Vincenty distance between to Coordinates. Assumes a perfect ellipse.
        /// </summary>
        /// <param name="coord1">The first Coordinate</param>
        /// <param name="coord2">The second Coordinate</param>
        /// <returns>The distance, in meters, between the two Coordinates</returns>
        public static double DistanceBetween(Coordinate coord1, Coordinate coord2)
        {
            Ellipsoid ellipsoid = new Ellipsoid();
            // Only the distance is used; the two azimuth outputs are discarded.
            double forwardAzimuth, backAzimuth, distance;
            
            //The InverseOnEllipsoid() method does account for the azimuth separation on each side
            ellipsoid.InverseOnEllipsoid(coord1.Y, coord1.X, coord2.Y, coord2.X, out forwardAzimuth, out backAzimuth, out distance);

            return distance;
        }

        /// <summary>
        /// Calculates the distance between a Coordinate and an entire Geometry. Assumes
        /// a perfect ellipse. This distance calculation is more accurate than the similar
        /// ApproximateDistance method. 
        /// </summary>
        /// <param name="coord">The Coordinate</param>
        /// <param name="geometry">The Geometry</param>
        /// <returns>The distance, in meters, between the Coordinate and the closest of the
        /// start, end and mean Coordinates of a line Geometry, or the mean Coordinate of any
        /// other Geometry. Will return double.NaN if the line Geometry is invalid.</returns>
        public static double DistanceBetween(Coordinate coord, Geometry geometry)
        {
            if (geometry is LineGeometry)
            {
                LineGeometry lg = (LineGeometry)geometry;
                double distance = double.NaN;

                // An invalid line returns NaN rather than zero, so callers can tell "no answer"
                // apart from "touching".
                if (lg.IsValid)
                {
                    distance = 0;

                    CoordinateCollection coords = lg.Coordinates;

                    // Only three candidates are considered (first vertex, last vertex, mean), not
                    // the nearest point on any segment. The result can exceed the true distance to
                    // the line.
                    Coordinate startCoord = coords[0];
                    Coordinate endCoord = coords[coords.Count - 1];
                    Coordinate centerCoord = lg.CoordinateMean;

                    //Quickly calculate the approximate distance to each of our three Coordinates
                    double approxStartDistance = ApproximateDistanceBetween(coord, startCoord);
                    double approxEndDistance = ApproximateDistanceBetween(coord, endCoord);
                    double approxCenterDistance = ApproximateDistanceBetween(coord, centerCoord);

                    //Fully calculate the distance to the closest Coordinate pair
                    if (approxStartDistance <= approxEndDistance && approxStartDistance <= approxCenterDistance)
                        distance = DistanceBetween(coord, startCoord);
                    else if (approxEndDistance < approxStartDistance && approxEndDistance < approxCenterDistance)
                        distance = DistanceBetween(coord, endCoord);
                    else
                        distance = DistanceBetween(coord, centerCoord);
                }
                return distance;
            }
            else
            {
                // Non-line geometries are measured to their mean coordinate only, so a point
                // inside a large polygon can still give a non-zero distance.
                return DistanceBetween(coord, geometry.CoordinateMean);
            }
        }

        /// <summary>
        /// Returns the shortest possible distance between a Coordinate and a World
        /// Rectangle. 
        /// </summary>
        /// <param name="coord">The Coordinate.</param>
        /// <param name="worldRect">The WorldRectangle.</param>
        /// <returns>The shortest distance, in meters, between the Coordinate and the
        /// World Rectangle. Returns 0 if the Coordinate is within the World Rectangle.</returns>
        public static double DistanceBetween(Coordinate coord, WorldRectangle worldRect)
        {
            double distance;

            //the closest X coordinate on our world rectangle
            double closestX;
            // Clamps X into [MinX, MaxX]. With MinX=0, MaxX=10: X=-3 gives 0, X=4 gives 4, X=12
            // gives 10.
            if (coord.X < worldRect.MinX)
                closestX = worldRect.MinX;
            else if (coord.X < worldRect.MaxX)
                closestX = coord.X;
            else
                closestX = worldRect.MaxX;

            //the closest Y coordinate on our world rectangle
            double closestY;
            if (coord.Y < worldRect.MinY)
                closestY = worldRect.MinY;
            else if (coord.Y < worldRect.MaxY)
                closestY = coord.Y;
            else
                closestY = worldRect.MaxY;

            //is the coord outside or inside the world rectangle?
            if (closestX == coord.X && closestY == coord.Y) //inside
                distance = 0;
            else //outside
                distance = DistanceBetween(coord, new Coordinate(closestX, closestY));
            
            return distance;
        }

        /// <summary>
        /// Approximates the distance between two Coordinates. The more spread out
        /// the Coordinates are, the less accurate the resulting number will be. However,
        /// the faster this method is, the better it is suitable for comparing many 
        /// Coordinates in a short amount of time, such as occurs when searching for
        /// road segments near a user's current location. Assumes an ellipsoid earth.
        /// The purpose of the ApproximateDistance set of methods is ONLY FOR RELATIVE 
        /// DISTANCE CALCULATIONS. To continue the above example, a pair of ApproximateDistance 
        /// calculations can prove that Segment2 is closer to the current location than 
        /// Segment3, but don't expect the difference between the number to represent 
        /// the true distance difference between the two Segments.
        /// </summary>
        /// <param name="coord1">The first Coordinate.</param>
        /// <param name="coord2">The second Coordinate.</param>
        /// <returns>The approximate distance, in meters, between the two Coordinates.</returns>
        public static double ApproximateDistanceBetween(Coordinate coord1, Coordinate coord2)
        {
            return AngleUtilities.ApproximateDistanceBetween(coord1.Y, coord1.X, coord2.Y, coord2.X);
        }

        /// <summary>
        /// Approximates the distance between a Coordinate and any Geometry. The
        /// resulting number is for relative distance calculation comparisons only. Assumes
        /// an ellipsoid earth. Does not account for the angles between segment pieces,
        /// as with the polyline ApproximateGeometryLength() method.
        /// The purpose of the ApproximateDistance set of methods is ONLY FOR RELATIVE 
        /// DISTANCE CALCULATIONS. To continue the above example, a pair of ApproximateDistance 
        /// calculations can prove that Segment2 is closer to the current location than 
        /// Segment3, but don't expect the difference between the number to represent 
        /// the true distance difference between the two Segments.
        /// </summary>
        /// <param name="coord">The Coordinate</param>
        /// <param name="geometry">The Geometry</param>
        /// <returns>The approximated distance, in meters, between the Geometry and
        /// the Coordinate. Will return double.NaN if the Geometry is invalid.</returns>
        public static double ApproximateDistanceBetween(Coordinate coord, Geometry geometry)
        {
            if (geometry is LineGeometry)
            {
                LineGeometry lg = (LineGeometry)geometry;
                double distance = double.NaN;

                if (lg.IsValid)
                {
                    distance = 0;

                    CoordinateCollection coords = lg.Coordinates;

                    Coordinate startCoord = coords[0];
                    Coordinate endCoord = coords[coords.Count - 1];
                    Coordinate centerCoord = lg.CoordinateMean;

                    //Quickly calculate the approximate distance to each of our three Coordinates
                    double approxStartDistance = ApproximateDistanceBetween(coord, startCoord);
                    double approxEndDistance = ApproximateDistanceBetween(coord, endCoord);
                    double approxCenterDistance = ApproximateDistanceBetween(coord, centerCoord);

                    // Unlike DistanceBetween, this returns the smallest approximate value directly
                    // and does not recompute it exactly.
                    distance = Math.Min(approxStartDistance, Math.Min(approxEndDistance, approxCenterDistance));
                }
                return distance;
            }
            else
            {
                return ApproximateDistanceBetween(coord, geometry.CoordinateMean);
            }
        }

        /// <summary>
        /// Calculates the angle between the bearing from the first to the second point
        /// and the bearing from the second to the third point.
        /// </summary>
        /// <returns>The angle, in radians, between the two bearings.</returns>
        public static double SphericalApproximateBearingBetweenTwoLines(double latitude1, double longitude1, double latitude2, double longitude2, double latitude3, double longitude3)
        {
            double bearing12 = SphericalApproximateBearingBetween(latitude1, longitude1, latitude2, longitude2);
            double bearing23 = SphericalApproximateBearingBetween(latitude2, longitude2, latitude3, longitude3);

            double difference = Math.Abs(bearing12 - bearing23);

            // Folds the absolute difference into [0, π]. For bearings 0.1 and 6.2 rad the raw
            // difference is 6.1, which becomes 2π−6.1 ≈ 0.18.
            if (difference >= Math.PI)
                difference = 2 * Math.PI - difference;

            return difference;
        }

        public static double SphericalApproximateBearingBetween(double Latitude1, double Longitude1, double Latitude2, double Longitude2)
        {
            // The return values of NormalizeAngle are discarded, so the inputs are used exactly as
            // passed.
            AngleUtilities.NormalizeAngle(Longitude1);
            AngleUtilities.NormalizeAngle(Latitude1);

            AngleUtilities.NormalizeAngle(Longitude2);
            AngleUtilities.NormalizeAngle(Latitude2);

            double L1 = Math.Sin(Latitude1);
            double P1 = Math.Cos(Latitude1);
            
            double L2 = Math.Sin(Latitude2);
            double P2 = Math.Cos(Latitude2);

            // Computes the prime-vertical radius N = a/sqrt(1 − e²·sin²φ), with a = 6378388 and e²
            // = 0.0066943799901413; 0.9933056200098587 below is 1 − e².
            double NL1 = robbins_AOverRootOneLessBCSquare(6378388.0, 0.0066943799901413, L1);
            double NL2 = robbins_AOverRootOneLessBCSquare(6378388.0, 0.0066943799901413, L2);

            double Yu2 = (0.9933056200098587) * Math.Tan(Latitude2) + (0.0066943799901413 * NL1 * L1 /(NL2 * P2));
            double longDifference = Longitude2 - Longitude1;

            double y1 = Math.Sin(longDifference);
            double x1 = P1 * Yu2 - L1 * Math.Cos(longDifference);

            // The forward azimuth of the line from point 1 to point 2, from the two-point
            // Robbins-style formula.
            double BP12 = Math.Atan2(y1, x1); //azimuth of the geodetic line, 12

            double Yu1 = (0.9933056200098587) * Math.Tan(Latitude1) + (0.0066943799901413 * NL2 * L2 /(NL1 * P1));

            double x2 = (P2 * Yu1) - ( L2 * Math.Cos(-longDifference));

            // This uses y1, computed from +Δλ, together with −x2, so this back value is built on
            // the forward-side sine term.
            double BP21 = Math.Atan2(y1, -x2); //back azimuth.

            // The result is the circular mean of the two angles, so azimuths on either side of ±π
            // average to a direction between them.
            double midpoint = Math.Atan2(Math.Sin(BP12) + Math.Sin(BP21), Math.Cos(BP12) + Math.Cos(BP21));
            return midpoint;
        }

        // The robbins_AOverRootOneLessBCSquare method calculates A/sqrt(1-B*C*C).
        private static double robbins_AOverRootOneLessBCSquare(double A, double B, double C)
        {
 	 	    return A / Math.Sqrt(1.0 -B * C * C);
        } 	

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Approximates the length of a polyline Geometry. Adds the approximate
        /// distance between each adjacent Coordinate in the Geometry until all
        /// Coordinates have been measured. Assumes an ellipsoid earth.
        /// </summary>
        /// <param name="geometry">The polyline Geometry.</param>
        /// <returns>The approximate length, in meters, of the polyline Geometry.
        /// Will return 0 if the Geometry is invalid. If the Geometry contains only
        /// one Coordinate, will return 0.</returns>
        public static double ApproximateGeometryLength(Geometry geometry)
        {
            double length = 0;

            if (!geometry.IsValid)
                return length;

            // Consecutive pairs only: for n coordinates this sums n−1 segments, and the
            // last-to-first edge is not added.
            List<Coordinate> coords = geometry.GetCoordinates();

            for (int i = 0; i < coords.Count - 1; i++)
            {
                length += ApproximateDistanceBetween(coords[i], coords[i + 1]);
            }

            return length;
        }

        /// <summary>
        /// Approximates the area of a PolygonGeometry. Assumes an ellipsoid earth.
        /// </summary>
        /// <param name="polygonGeometry">The PolygonGeometry.</param>
        /// <returns>The approximate area, in square meters, of the geometry.</returns>
        public static double ApproximatePolygonArea(PolygonGeometry polygonGeometry)
        {
            double area = 0;

            if (!polygonGeometry.IsValid)
                return area;

            List<Coordinate> coords = polygonGeometry.GetCoordinates();

            // Running offset of the current vertex along the traverse, carried between segments by
            // CalculateAreaSegment.
            double y = 0;

            // Edges are taken between consecutive stored coordinates only. The closing edge is
            // measured only if the list repeats the first coordinate at the end.
            for (int i = 0; i < coords.Count - 1; i++)
            {
                CalculateAreaSegment(coords[i], coords[i + 1], ref area, ref y);
            }


            // The sign of the accumulated sum depends on the winding direction, so its absolute
            // value is returned.
            return Math.Abs(area);
        }

        /// <summary>
        /// Calculates a section of a polygons area.  
        /// Calculations sourced from www.mathopenref.com\polygonarea.html
        /// </summary>
        /// <param name="coordinate1">first point in the section</param>
        /// <param name="coordinate2">second point in the section</param>
        /// <param name="area">The total area calculated up to this point</param>
        /// <param name="y">The total accumulated height of the sections up to this point</param>
        public static void CalculateAreaSegment(Coordinate coordinate1, Coordinate coordinate2, ref double area, ref double y)
        {         
            //Calculate the angle
            double theta = SphericalApproximateBearingBetween(coordinate1.Y, coordinate1.X, coordinate2.Y, coordinate2.X);

            //Calculate the hypotenuse
            double hyp = ApproximateDistanceBetween(coordinate1, coordinate2);            
            
            //calculate the offsets
            double x = hyp * Math.Cos(theta);
            // The segment is split into components using the bearing θ: x = hyp·cosθ and w =
            // hyp·sinθ. For example hyp = 10 and θ = 0 give x = 10 and w = 0.
            double w = hyp * Math.Sin(theta);

            //calculate the area
            area += (y + w / 2) * x;
                                        
            //calculate and cache the Y at coord 2 (used in calculations for the next segment)
            y += w; 
        }

        #endregion

        #region Constructor

        public DistanceAreaCalculator()
        {
        }

        #endregion
    }
}
