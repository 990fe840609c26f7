using System;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// A geodetic ellipsoid
    /// </summary>
    public class Ellipsoid
    {
        #region Constants

	    /// <summary>
	    /// WGS84 semi-axes in meters; the default constructor uses these.
	    /// </summary>
	    public const double Wgs84SemiMajorAxis = 6378137;
	    public const double Wgs84SemiMinorAxis = 6356752.3142;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a WGS84 Ellipsoid.
        /// </summary>
	    public Ellipsoid()
	    {
		    _semiMajorAxis = Wgs84SemiMajorAxis;
		    _semiMinorAxis = Wgs84SemiMinorAxis;
	    }

        /// <summary>
        /// Creates an ellipsoid with the specified semi major and semi minor axis. 
        /// Axis should be specified in meters.
        /// </summary>
        /// <param name="semiMajorAxis">Ellipsoid Semi Major Axis</param>
        /// <param name="semiMinorAxis">Ellipsoid Semi Minor Axis</param>
	    public Ellipsoid(double semiMajorAxis, double semiMinorAxis)
	    {
		    _semiMajorAxis = semiMajorAxis;
		    _semiMinorAxis = semiMinorAxis;
	    }

	    #endregion

	    #region properties
	    private double _semiMajorAxis;
        /// <summary>
        /// The semi-major axis of the ellipsoid in meters.
        /// </summary>
	    public double SemiMajorAxis
	    {
		    get 
		    {
			    return _semiMajorAxis;
		    }
		    set
		    {
			    _semiMajorAxis = value;
		    }
	    }

	    private double _semiMinorAxis;		
        /// <summary>
        /// The semi-minor axis of the ellipsoid in meters.
        /// </summary>        
	    public double SemiMinorAxis
	    {
		    get 
		    {
			    return _semiMinorAxis;
		    }
		    set
		    {
			    _semiMinorAxis = value;
		    }
	    }		
	    #endregion

	    #region methods

        /// <summary>
        /// Find the point and reverse azimuth a given distance and forward azimuth from a given point.  
		/// Latitude, longitude, and azimuths are in Radians, distance is in meters.  
        /// </summary>
        /// <param name="latitude1">Starting point's latitude</param>
        /// <param name="longitude1">Starting point's longitude</param>
        /// <param name="forwardAzimuth">Forward azimuth from starting point</param>
        /// <param name="distance">The distance from the starting point</param>
        /// <param name="latitude2">The end point's latitude</param>
        /// <param name="longitude2">The end point's longitude</param>
        /// <param name="backAzimuth">The end point's back azimuth</param>
        /// <returns>true if successful, false otherwise</returns>
	    public bool ForwardOnEllipsoid(double latitude1, double longitude1, double forwardAzimuth, double distance, out double latitude2, out double longitude2, out double backAzimuth)
	    {
		    //calculate the separation of the normal section azimuths from the geodetic line
		    forwardAzimuth -= AzimuthSeparation(forwardAzimuth, latitude1, distance, _semiMajorAxis, _semiMinorAxis);
		    
		    // The normal-section azimuth is shifted onto the geodetic line before the Vincenty
		    // direct solution. The back azimuth is then shifted the other way, at the end point.
		    CogoResult cogoResult = Vincenty.VincentyDirect(_semiMajorAxis, _semiMinorAxis, latitude1, longitude1, forwardAzimuth, distance, out latitude2, out longitude2, out backAzimuth);

		    // On failure, latitude2, longitude2 and backAzimuth are left as Vincenty set them and
		    // are not adjusted.
		    if(cogoResult == CogoResult.Success)
		    {
			    //the back azimuth result is in lat1/lon1 frame, so calculate the azimuth separation at lat2/lon2
			    backAzimuth += AzimuthSeparation(backAzimuth, latitude2, distance, _semiMajorAxis, _semiMinorAxis);
			    
			    backAzimuth = AngleUtilities.NormalizeAngle(backAzimuth);
		    }

		    return cogoResult == CogoResult.Success;
	    }
	    
        /// <summary>
        /// Find the point and reverse azimuth a given distance and forward azimuth from a given point.  
		/// Latitude, longitude, and azimuths are in Radians, distance is in meters.  
        /// </summary>
        /// <param name="latitude1">Starting point's latitude</param>
        /// <param name="longitude1">Starting point's longitude</param>
        /// <param name="height1">The starting point's height</param>
        /// <param name="forwardHorizAzimuth">The forward horizontal azimuth in radians</param>
        /// <param name="forwardVertAzimuth">The forward vertical azimuth in radians</param>
        /// <param name="distance3D">The 3d distance in meters between the two points</param>
        /// <param name="latitude2">The end point's latitude</param>
        /// <param name="longitude2">The end point's longitude</param>
        /// <param name="height2">The ending point's height</param>
        /// <param name="backHorizAzimuth">The end point's back horizontal azimuth</param>
        /// <param name="backVertAzimuth">The end point's back vertical azimuth</param>
        /// <returns>True if the calculation succeeds, false otherwise</returns>
	    public bool ForwardOnEllipsoid(double latitude1, double longitude1, double height1, double forwardHorizAzimuth, double forwardVertAzimuth, double distance3D, out double latitude2, out double longitude2, out double height2, out double backHorizAzimuth, out double backVertAzimuth)
	    {
		    // The vertical azimuth is measured from the zenith, so sin gives the horizontal part:
		    // at π/2 the full 3D distance is horizontal.
		    double distance2D = distance3D * Math.Sin(forwardVertAzimuth);
		    bool bSuccess = ForwardOnEllipsoid(latitude1, longitude1, forwardHorizAzimuth, distance2D, out latitude2, out longitude2, out backHorizAzimuth);
		    if (bSuccess)
		    {
			    CalculateSecondVertical(height1, distance3D, forwardVertAzimuth, out height2, out backVertAzimuth);		
		    }
		    else
		    {
			    // On failure, the height and vertical outputs are zeroed. backHorizAzimuth is also
			    // overwritten with 0.
			    height2 = 0;
			    backHorizAzimuth = 0;
			    backVertAzimuth = 0;
		    }
    		
		    return bSuccess;
	    }

	    /// <summary>
        /// Ellipsoidal Inverse, Algorithm 21.
        /// Assumes that geodetic lat, lon.
        /// </summary>
        /// <param name="latitude1">The starting point's latitude.</param>
        /// <param name="longitude1">The starting point's longitude.</param>
        /// <param name="latitude2">The end point's latitude.</param>
        /// <param name="longitude2">The end point's longitude.</param>
        /// <param name="forwardAzimuth">The forward horizontal azimuth.</param>
        /// <param name="backAzimuth">The back horizontal azimuth.</param>
        /// <param name="distance">The distance in meters between the two points.</param>
        /// <returns>True if the calculation succeeds, false otherwise</returns>
	    public bool InverseOnEllipsoid(double latitude1, double longitude1, double latitude2, double longitude2, out double forwardAzimuth, out double backAzimuth, out double distance)
	    {
		    // The Vincenty inverse returns geodetic-line azimuths; both are shifted to
		    // normal-section azimuths at their own ends and then normalized.
		    CogoResult cogoResult = Vincenty.VincentyInverse(_semiMajorAxis, _semiMinorAxis, latitude1, longitude1, latitude2, longitude2, out forwardAzimuth, out backAzimuth, out distance);

		    if(cogoResult == CogoResult.Success)
		    {
			    //Calculate the separation at each end of the normal section azimuths from the geodetic line
			    forwardAzimuth += AzimuthSeparation(forwardAzimuth, latitude1, distance, _semiMajorAxis, _semiMinorAxis);
			    backAzimuth += AzimuthSeparation(backAzimuth, latitude2, distance, _semiMajorAxis, _semiMinorAxis);
    			
			    forwardAzimuth = AngleUtilities.NormalizeAngle(forwardAzimuth);
			    backAzimuth = AngleUtilities.NormalizeAngle(backAzimuth);
		    }

		    return cogoResult == CogoResult.Success;
	    }


        /// <summary>
        /// Ellipsoidal and 3D Inverse, Algorithm 21.
        /// Assumes that geodetic lat, lon.
        /// </summary>
        /// <returns>True if the calculation succeeds, false otherwise</returns>
	    public bool InverseOnEllipsoid(double latitude1, double longitude1, double height1, double latitude2, double longitude2, double height2, out double forwardHorizAzimuth, out double forwardVertAzimuth, out double backHorizAzimuth, out double backVertAzimuth, out double distance3D)
	    {
            //call ellipsoid inverse, then compute the 3D part
            double distance2D = 0.0;
            bool bSuccess = InverseOnEllipsoid(latitude1, longitude1, latitude2, longitude2, out forwardHorizAzimuth, out backHorizAzimuth, out distance2D);

            if (bSuccess)
            {
                Calculate3DDistance(height1, height2, distance2D, out distance3D, out forwardVertAzimuth, out backVertAzimuth);
            }
            else
            {
                forwardVertAzimuth = 0;
                backVertAzimuth = 0;
                distance3D = 0;
            }

            return bSuccess;
	    }

        #endregion

        #region Private methods

        /// <summary>
        /// Approximates the angle between the normal section and the geodetic line at one end, from
        /// the e′² cos²φ series in s/ρ, truncated at the cubic term. It is near zero for short
        /// lines and at the poles.
        /// </summary>
        private double AzimuthSeparation(double normalSectionAzimuth, double latitude, double distance, double semiMajorAxis, double semiMinorAxis)
        {
            double cosFaiSquared = Math.Cos(latitude) * Math.Cos(latitude);
            double sinFaiSquared = Math.Sin(latitude) * Math.Sin(latitude);
            
            // This is e′² = (a² − b²)/b², the second eccentricity squared. The same value is then
            // used in place of e² in rhoSubA.
            double eSquaredOverOneMinusESquared = 
                (semiMajorAxis * semiMajorAxis - semiMinorAxis * semiMinorAxis) /
                (semiMinorAxis * semiMinorAxis);

            // e2prime squared * cosFai squared
            double e2primeSquaredCosSquaredFai = eSquaredOverOneMinusESquared * cosFaiSquared;
            
            double rhoSubA = semiMajorAxis / Math.Sqrt(1.0 - eSquaredOverOneMinusESquared * sinFaiSquared);
            double tanLatitude = Math.Tan(latitude);
            double distOverRhoA = distance / rhoSubA;
            
            double azSep = (e2primeSquaredCosSquaredFai / 6.0) * distOverRhoA * distOverRhoA * Math.Sin(normalSectionAzimuth) * Math.Cos(normalSectionAzimuth) 
                - (e2primeSquaredCosSquaredFai * tanLatitude / 24) * distOverRhoA * distOverRhoA * distOverRhoA * Math.Sin(normalSectionAzimuth);
            return azSep;
        }

        /// <summary>
        /// Calculate the second vertical from the forward vertical 3D azimuth, 
        /// the distance, and the first vertical.
        /// </summary>
        /// <param name="firstVertical">The height of the first point</param>
        /// <param name="distance">The 3D distnace between the first and second points</param>
        /// <param name="forwardVerticalAzimuth">The forward vertical 3D azimuth</param>
        /// <param name="secondVertical">Returns the height of the second point</param>
        /// <param name="backVerticalAzimuth">Returns the back vertical azimuth</param>
        private void CalculateSecondVertical(double firstVertical, double distance, double forwardVerticalAzimuth, out double secondVertical, out double backVerticalAzimuth)
        {
            // A zenith angle of 0 adds the full distance to the height; π/2 adds none.
            secondVertical = firstVertical + distance * Math.Cos(forwardVerticalAzimuth);
            backVerticalAzimuth = AngleUtilities.NormalizeAngle(forwardVerticalAzimuth + Math.PI);
        }

        /// <summary>
        /// Calculate the 3D distance and vertical azimuths given the 2D distance and the height of each point.
        /// </summary>
        /// <param name="firstVertical">The height of the first point</param>
        /// <param name="secondVertical">The height of the second point</param>
        /// <param name="distance2D">The horizontal distance between the two points.</param>
        /// <param name="distance3D">Returns the 3D distance between the two points</param>
        /// <param name="forwardVerticalAzimuth">Returns the forward vertical azimuth</param>
        /// <param name="backVerticalAzimuth">Returns the back vertical azimuth</param>
        private void Calculate3DDistance(double firstVertical, double secondVertical, double distance2D, out double distance3D, out double forwardVerticalAzimuth, out double backVerticalAzimuth)
        {
            double dV = secondVertical - firstVertical;

            // With no height difference the line is treated as horizontal, at a zenith angle of
            // π/2.
            if (dV == 0)
            {
                forwardVerticalAzimuth = Math.PI / 2.0;
            }
            else
            {
                // Atan2 takes the horizontal distance over the height change. For example, 100 m
                // across and 100 m up gives π/4, and 100 m down gives 3π/4.
                forwardVerticalAzimuth = Math.Atan2(distance2D, dV);
            }

            // Atan2 is negative only when distance2D is negative; in that case the angle is
            // wrapped into [0, 2π).
            if (forwardVerticalAzimuth < 0)
            {
                forwardVerticalAzimuth = forwardVerticalAzimuth + 2.0 * Math.PI;
            }

            // Straight-line distance: 300 m horizontal and 400 m vertical give 500 m.
            distance3D = Math.Sqrt(distance2D * distance2D + dV * dV);
            backVerticalAzimuth = AngleUtilities.NormalizeAngle(forwardVerticalAzimuth + Math.PI);
        }

        #endregion
    }
}
