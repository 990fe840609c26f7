/*
 * Converts coordinates between an internal radians/meters form, the units of one coordinate
 * system, WGS84 and text. The constructor picks either a latitude/longitude converter pair or a
 * single northing/easting distance converter, plus an altitude converter. A private flag set there
 * sends every later method down the matching branch. The transform methods call the coordinate
 * system's WGS84 transforms around the per-axis unit conversions, and formatting and parsing use
 * the same converters, with FormatXBeforeY setting which axis comes first in text. A null
 * coordinate system is handled as latitude/longitude with no transform.
 */
using System;
using Brimeto.MGISSDK.CoordinateSystems;
using Brimeto.MGISSDK.Geometries;

namespace Brimeto.MGISSDK.Utilities
{	
	public class CoordinateConverter
	{
		/// <summary>
		/// Set once in the constructor and never changed; the converters of the other branch stay
		/// null unless assigned through their public setters.
		/// </summary>
		private bool _isLatitutdeLongitudeSystem;
		/// <summary>
		/// Static, so it is shared by all instances; it is read only by the constructor when no
		/// coordinate system is given, so changing it affects only converters built afterwards.
		/// </summary>
		private static DistanceUnits _defaultDistanceUnits = DistanceUnits.Meters;

	  /// <summary>
	  /// When the coordinate system is null, the latitude and longitude converters keep their own
	  /// default units, and only the altitude converter takes the static default distance units.
	  /// </summary>
	  public CoordinateConverter(CoordinateSystem coordinateSystem)
		{
		  CoordinateSystem = coordinateSystem;

			LatitudeConverter = null;
			LongitudeConverter = null;
      NorthingEastingConverter = null;
			AltitudeConverter = null;

      if (coordinateSystem == null || coordinateSystem.IsLatitudeLongitudeSystem)
			{
				_isLatitutdeLongitudeSystem = true;
				LatitudeConverter = new LatitudeConverter();
				LongitudeConverter = new LongitudeConverter();

        if (coordinateSystem != null)
        {
          LatitudeConverter.Units = coordinateSystem.AngularCoordinateUnits;
          LongitudeConverter.Units = coordinateSystem.AngularCoordinateUnits;
        }
			}
		  else
			{
				_isLatitutdeLongitudeSystem = false;
				NorthingEastingConverter = new DistanceConverter();
        NorthingEastingConverter.Units = coordinateSystem.CoordinateUnits;
			}
		  
      AltitudeConverter = new DistanceConverter();
      if (coordinateSystem != null)
        AltitudeConverter.Units = coordinateSystem.AltitudeUnits;
      else
        AltitudeConverter.Units = _defaultDistanceUnits;

		  // With the default false, text puts Y first, so formatting x "a" and y "b" gives "b, a".
		  FormatXBeforeY = false;
		}

    public static DistanceUnits DefaultDistanceUnits
    {
      set { _defaultDistanceUnits = value; }
    }

    public CoordinateSystem CoordinateSystem { get; private set; }

		/// <summary>
		/// These setters let callers swap converters; a null assigned to a converter the active
		/// branch uses makes the conversion methods throw a NullReferenceException.
		/// </summary>
		public LatitudeConverter LatitudeConverter { get; set; }

		public LongitudeConverter LongitudeConverter { get; set; }

	  public DistanceConverter NorthingEastingConverter { get; set; }

    public DistanceConverter AltitudeConverter { get; set; }

		/// <summary>
		/// Write-only; the value is pushed into the converters present now, so a converter assigned
		/// later does not inherit it; the same holds for ShowUnits and InsertSpaces.
		/// </summary>
		public int DigitsOfPrecision
		  {
			set
			{
				if (_isLatitutdeLongitudeSystem)
				{
					LatitudeConverter.DigitsOfPrecision = value;
					LongitudeConverter.DigitsOfPrecision = value;
				}
				else
				{
					NorthingEastingConverter.DigitsOfPrecision = value;
				}
        AltitudeConverter.DigitsOfPrecision = value;
			}
		}

		public bool ShowUnits
		  {
			set
			{
				if (_isLatitutdeLongitudeSystem)
				{
					LatitudeConverter.ShowUnits = value;
					LongitudeConverter.ShowUnits = value;
				}
				else
				{
					NorthingEastingConverter.ShowUnits = value;
				}
        AltitudeConverter.ShowUnits = value;
			}
		}

		public bool InsertSpaces
		  {
			set
			{
				if (_isLatitutdeLongitudeSystem)
				{
					LatitudeConverter.InsertSpaces = value;
					LongitudeConverter.InsertSpaces = value;
				}
				else
				{
					NorthingEastingConverter.InsertSpaces = value;
				}
        AltitudeConverter.InsertSpaces = value;
			}
		}

    public bool FormatXBeforeY { get; set; }

    /// <summary>
    /// X is longitude or easting and Y is latitude or northing; Z is converted only when the input
    /// has one, otherwise the new coordinate keeps its default Z.
    /// </summary>
    public Coordinate FromRadiansMeters(Coordinate coordinateInRadiansMeters)
    {
      Coordinate coordinate = new Coordinate();
      if (_isLatitutdeLongitudeSystem)
      {
        coordinate.X = LongitudeConverter.FromRadians(coordinateInRadiansMeters.X);
        coordinate.Y = LatitudeConverter.FromRadians(coordinateInRadiansMeters.Y);
      }
      else
      {
        coordinate.X = NorthingEastingConverter.FromMeters(coordinateInRadiansMeters.X);
        coordinate.Y = NorthingEastingConverter.FromMeters(coordinateInRadiansMeters.Y);
      }

      if (coordinateInRadiansMeters.HasZ)
        coordinate.Z = AltitudeConverter.FromMeters(coordinateInRadiansMeters.Z);

      return coordinate;
    }

    /// <summary>
    /// Reverses FromRadiansMeters, axis for axis, with the same Z rule.
    /// </summary>
    public Coordinate ToRadiansMeters(Coordinate coordinateInCoordinateSystemUnits)
    {
      Coordinate coordinate = new Coordinate();
      if (_isLatitutdeLongitudeSystem)
      {
        coordinate.X = LongitudeConverter.ToRadians(coordinateInCoordinateSystemUnits.X);
        coordinate.Y = LatitudeConverter.ToRadians(coordinateInCoordinateSystemUnits.Y);
      }
      else
      {
        coordinate.X = NorthingEastingConverter.ToMeters(coordinateInCoordinateSystemUnits.X);
        coordinate.Y = NorthingEastingConverter.ToMeters(coordinateInCoordinateSystemUnits.Y);
      }

      if (coordinateInCoordinateSystemUnits.HasZ)
        coordinate.Z = AltitudeConverter.ToMeters(coordinateInCoordinateSystemUnits.Z);

      return coordinate;
    }

    public Coordinate FromWgs84(Coordinate coordinateInWgs84)
    {
      // The coordinate system's transform runs first, and its result is then scaled from
      // radians/meters into display units.
      Coordinate transformed = (CoordinateSystem != null) ? CoordinateSystem.TransformFromWgs84(coordinateInWgs84) : coordinateInWgs84;
      return FromRadiansMeters(transformed);
    }

    /// <summary>
    /// Any geometry that is not a point is cast to MultiCoordinateGeometry, so other types throw
    /// InvalidCastException; if any converted coordinate equals Coordinate.Null, the whole result
    /// is null instead of a partial geometry.
    /// </summary>
    public Geometry FromWgs84(Geometry geometryInWgs84)
	  {
      if (geometryInWgs84 is PointGeometry)
      {
        PointGeometry point = (PointGeometry)geometryInWgs84;
        Coordinate c = FromWgs84(point.Coordinate);
        if (c == Coordinate.Null)
          return null;
        return new PointGeometry(c);
      }
      else
      {
        MultiCoordinateGeometry geom = (MultiCoordinateGeometry)geometryInWgs84;
        System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();
        foreach (Coordinate coordinate in geom.Coordinates)
        {
          Coordinate c = FromWgs84(coordinate);
          if (c == Coordinate.Null)
            return null;
          coords.Add(c);
        }
        // Rebuilds a geometry of the same type from the converted coordinates, in input order.
        return Geometry.Create(geometryInWgs84.GeometryType, coords);
      }
	  }

    public Coordinate ToWgs84(Coordinate coordinateInCoordinateSystemUnits)
    {
      // The order is the reverse of FromWgs84: unit conversion to radians/meters first, then the
      // transform to WGS84.
      Coordinate radians = ToRadiansMeters(coordinateInCoordinateSystemUnits);
      return (CoordinateSystem != null) ? CoordinateSystem.TransformToWgs84(radians) : radians;
    }

    public Geometry ToWgs84(Geometry geometryInCoordinateSystemUnits)
    {
      if (geometryInCoordinateSystemUnits is PointGeometry)
      {
        PointGeometry point = (PointGeometry)geometryInCoordinateSystemUnits;
        Coordinate c = ToWgs84(point.Coordinate);
        if (c == Coordinate.Null)
          return null;
        return new PointGeometry(c);
      }
      else
      {
        MultiCoordinateGeometry geom = (MultiCoordinateGeometry)geometryInCoordinateSystemUnits;
        System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();
        foreach (Coordinate coordinate in geom.Coordinates)
        {
          Coordinate c = ToWgs84(coordinate);
          if (c == Coordinate.Null)
            return null;
          coords.Add(c);
        }
        return Geometry.Create(geometryInCoordinateSystemUnits.GeometryType, coords);
      }
    }

    /// <summary>
    /// Returns an empty string when the coordinate equals Coordinate.Null, and adds Z only when its
    /// text is non-empty.
    /// </summary>
    public string Format(Coordinate coordinateInRadiansMeters)
    {
      string s = "";

      string x;
      string y;
      string z;
      if (Format(coordinateInRadiansMeters, out x, out y, out z))
      {
        s = (FormatXBeforeY ? x : y) + ", " + (FormatXBeforeY ? y : x);

        if (!string.IsNullOrEmpty(z))
          s += ", " + z;
      }

      return s;
    }

		public bool Format(Coordinate coordinateInRadiansMeters, out string stringX, out string stringY, out string stringZ)
		{
      // The out values are cleared first, so on a false return all three are null.
      stringX = null;
      stringY = null;
      stringZ = null;
      if (coordinateInRadiansMeters != Coordinate.Null)
      {
        if (_isLatitutdeLongitudeSystem)
        {
          stringX = LongitudeConverter.Format(coordinateInRadiansMeters.X);
          stringY = LatitudeConverter.Format(coordinateInRadiansMeters.Y);
        }
        else
        {
          stringX = NorthingEastingConverter.Format(coordinateInRadiansMeters.X);
          stringY = NorthingEastingConverter.Format(coordinateInRadiansMeters.Y);
        }
        if (coordinateInRadiansMeters.HasZ)
          stringZ = AltitudeConverter.Format(coordinateInRadiansMeters.Z);
        return true;
      }
      return false;
		}

    public string TransformAndFormat(Coordinate coordinate)
    {
      string s = "";

      string x;
      string y;
      string z;
      if (TransformAndFormat(coordinate, out x, out y, out z))
      {
        s = (FormatXBeforeY ? x : y) + ", " + (FormatXBeforeY ? y : x);

        if (!string.IsNullOrEmpty(z))
          s += ", " + z;
      }

      return s;
    }

		public bool TransformAndFormat(Coordinate coordinate, out string stringX, out string stringY, out string stringZ)
		{
      // The input is taken as WGS84; with no coordinate system it is formatted as-is, as if
      // already in radians/meters.
      Coordinate coordinateInRadians = (CoordinateSystem != null) ? CoordinateSystem.TransformFromWgs84(coordinate) : coordinate;
      return Format(coordinateInRadians, out stringX, out stringY, out stringZ);
		}

		public Coordinate Parse(string text)
		{
			// Splits on every comma, so a value that itself holds a comma, such as a decimal
			// comma, changes the count and gives Coordinate.Null; a null text throws.
			string[] parsed = text.Split(",".ToCharArray());
			if (parsed.Length == 2 || parsed.Length == 3)
			{
				// With FormatXBeforeY false, "50.1, 8.6" yields Y "50.1" and X "8.6", matching the
				// order Format writes.
				string strX = (FormatXBeforeY ? parsed[0] : parsed[1]).Trim();
				string strY = (FormatXBeforeY ? parsed[1] : parsed[0]).Trim();
        string strZ = (parsed.Length == 3) ? parsed[2].Trim() : null;
				return Parse(strX, strY, strZ);
			}
			return Coordinate.Null;
		}

		/// <summary>
		/// The result is never Coordinate.Null here; a part the converter cannot read comes back as
		/// whatever that converter returns, which the TryParse methods treat as NaN. A null or
		/// empty Z is skipped.
		/// </summary>
		public Coordinate Parse(string stringX, string stringY, string stringZ)
		{
			Coordinate coordinate = new Coordinate();
			if (_isLatitutdeLongitudeSystem)
			{
				coordinate.X = LongitudeConverter.Parse(stringX);
				coordinate.Y = LatitudeConverter.Parse(stringY);
			}
			else
			{
			  coordinate.X = NorthingEastingConverter.Parse(stringX);
			  coordinate.Y = NorthingEastingConverter.Parse(stringY);
			}
      if (!string.IsNullOrEmpty(stringZ))
        coordinate.Z = AltitudeConverter.Parse(stringZ);

			return coordinate;
		}

    public Coordinate ParseAndTransform(string text)
    {
      // Splits text exactly as Parse does, but the result is then transformed to WGS84.
      string[] parsed = text.Split(",".ToCharArray());
      if (parsed.Length == 2 || parsed.Length == 3)
      {
        string strX = (FormatXBeforeY ? parsed[0] : parsed[1]).Trim();
        string strY = (FormatXBeforeY ? parsed[1] : parsed[0]).Trim();
        string strZ = (parsed.Length == 3) ? parsed[2].Trim() : null;
        return ParseAndTransform(strX, strY, strZ);
      }
      return Coordinate.Null;
    }

    public Coordinate ParseAndTransform(string stringX, string stringY, string stringZ)
    {
      Coordinate coordinate = new Coordinate();
      if (_isLatitutdeLongitudeSystem)
      {
        coordinate.X = LongitudeConverter.Parse(stringX);
        coordinate.Y = LatitudeConverter.Parse(stringY);
      }
      else
      {
        coordinate.X = NorthingEastingConverter.Parse(stringX);
        coordinate.Y = NorthingEastingConverter.Parse(stringY);
      }
      if (!string.IsNullOrEmpty(stringZ))
        coordinate.Z = AltitudeConverter.Parse(stringZ);

      // Without a coordinate system, the parsed radians/meters coordinate is returned
      // untransformed.
      return (CoordinateSystem != null) ? CoordinateSystem.TransformToWgs84(coordinate) : coordinate;
    }

	  /// <summary>
	  /// Succeeds when the active X converter does not return NaN; it checks only that the text can
	  /// be read, and the parsed value is discarded.
	  /// </summary>
	  public bool TryParseX(string stringX)
		{
			if (_isLatitutdeLongitudeSystem)
			{
        return !double.IsNaN(LongitudeConverter.Parse(stringX));
			}
		  else
		  {
        return !double.IsNaN(NorthingEastingConverter.Parse(stringX));
		  }
		}

		public bool TryParseY(string stringY)
		{
      if (_isLatitutdeLongitudeSystem)
      {
        return !double.IsNaN(LatitudeConverter.Parse(stringY));
      }
      else
      {
        return !double.IsNaN(NorthingEastingConverter.Parse(stringY));
      }
		}

    /// <summary>
    /// Always uses the altitude converter, whichever branch the constructor chose.
    /// </summary>
    public bool TryParseZ(string stringZ)
    {
      return !double.IsNaN(AltitudeConverter.Parse(stringZ));
    }
	}
}
