using System;
using System.Linq;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// A class used as a single coordinate for points, or vertices for lines, polygons, etc.
    /// The Point Geometry uses this class for its Coordinate value.
    /// </summary>
    public struct Coordinate
    {
        private double _x;
        /// <summary>
        /// X (usually the longitude or Easting coordinate)
        /// </summary>
        public double X
        {
            get { return _x; }
            set
            {
                // unless I set both Y and Z, Z is set to NaN
                // this is because I want (0,0) by itself to be a valid 2-dimensional coordinate
                if (_x == 0 && _y == 0 && _z == 0)
                    _z = double.NaN;
                _x = value;
            }
        }
        private double _y;
        /// <summary>
        /// Y (usually the latitude or Northing coordinate)
        /// </summary>
        public double Y
        {
            get { return _y; }
            set 
            {
                // unless I set both X and Z, Z is set to NaN
                // this is because I want (0,0) by itself to be a valid 2-dimensional coordinate
                if (_x == 0 && _y == 0 && _z == 0)
                    _z = double.NaN;
                _y = value; 
            }
        }
        private double _z;
        /// <summary>
        /// Z (usually the altitude or Height)
        /// </summary>
        public double Z
        {
            get 
            {
                // Callers should check HasZ before reading Z, since a missing height is stored as
                // NaN.
                if (double.IsNaN(_z))
                    throw new Exception("Coordinate does not have a Z value");
                return _z; 
            }
            set { _z = value; }
        }

        public bool HasZ
        {
            get { return !double.IsNaN(_z); }
            set
            {
                if (value)
                {
                    // Turning HasZ on keeps an existing height and only fills in 0 when none was
                    // set.
                    if (double.IsNaN(_z))
                        _z = 0; // just initialize to 0
                }
                else
                {
                    _z = double.NaN;
                }
            }
        }
		
		
        /// <summary>
        /// Constructs a Coordinate from X, Y, and Z values
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public Coordinate(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// Constructs an X-Y Coordinate (2-dimensional)
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Coordinate(double x, double y)
        {
            _x = x;
            _y = y;
            _z = double.NaN;
        }

        /// <summary>
        /// Gets a null coordinate (i.e. one with its X, Y, and Z values set to NaN), useful as a starting point
        /// to parse a string, etc. for a coordinate that is assumed to be untrustworthy.
        /// </summary>
        public static Coordinate Null = new Coordinate(double.NaN, double.NaN, double.NaN);

        public static bool operator ==(Coordinate left, Coordinate right)
        {
            // NaN is treated as equal to NaN here, unlike plain double comparison, so Null == Null
            // is true. Two 2D coordinates with the same X and Y are also equal.
            return (left._x == right._x || double.IsNaN(left._x) && double.IsNaN(right._x)) &&
                   (left._y == right._y || double.IsNaN(left._y) && double.IsNaN(right._y)) &&
                   (left._z == right._z || double.IsNaN(left._z) && double.IsNaN(right._z));
        }

        public static bool operator !=(Coordinate left, Coordinate right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            // A boxed value of any other type is never equal.
            if (obj is Coordinate)
                return this == (Coordinate)obj;
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Override ToString
        /// </summary>
        /// <returns>a string</returns>
        public override string ToString()
        {
            // Checking HasZ first avoids the exception that reading Z would raise for a 2D
            // coordinate.
            if (this.HasZ)
            {
                return string.Format("x = {0}, y = {1}, z = {2}", X, Y, Z);
            }
            else
                return string.Format("x = {0}, y = {1}", X, Y);
        }
    }
}
