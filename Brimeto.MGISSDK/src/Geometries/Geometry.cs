/*
 * Defines points, polylines, polygons and point sets behind one abstract interface for
 * coordinates, bounding boxes, rectangle intersection and binary storage. Create and
 * ConvertFromBinary choose the concrete class from a type value. ConvertToBinary writes a version,
 * then a type code raised by 1000 when Z values are present, then the subclass content, and
 * ConvertFromBinary reads these back in the same order. MultiCoordinateGeometry keeps a cached
 * bounding box that its methods rebuild or grow as coordinates change. Line and polygon
 * intersection tests first reject by bounding box, then copy vertices into X and Y arrays for the
 * GeometryUtils side and ray-casting tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.MGISSDK.Geometries
{
	public abstract class Geometry
	{
	  /// <summary>
	  /// Blob format version. ConvertFromBinary rejects any blob whose stored version differs, so
	  /// changing this makes blobs written with the old value unreadable.
	  /// </summary>
	  private const ushort    _version         = 1001;
	  /// <summary>
	  /// Two-character mark handed to BlobWriter. ConvertFromBinary compares it right after the
	  /// length field to confirm the stream holds a geometry.
	  /// </summary>
	  private const string GeometryBlobMark = "GT";
	  
		#region Virtual
		public abstract GeometryType GeometryType { get; }
		public abstract WorldRectangle BoundingBox { get; }
		public abstract bool HasZ { get; }
		public abstract bool IsValid { get; }
		public abstract Coordinate CoordinateMean { get; }
		
		public abstract List<Coordinate> GetCoordinates();
		public abstract void SetCoordinates(List<Coordinate> coords);
		public abstract void CopyCoordinatesFrom(IEnumerable<Coordinate> coords);
		
		public abstract bool IntersectsWith(WorldRectangle rect);

		public abstract void WriteContentToBinary(BlobWriter blobWriter, bool hasZ);
		public abstract void ReadContentFromBinary(BlobReader blobReader, bool hasZ);
		#endregion
		
		#region Static
		/// <summary>
		/// Returns an empty geometry of the requested kind. Type values not listed throw
		/// ArgumentException.
		/// </summary>
		public static Geometry Create(GeometryType geometryType)
		{
			switch (geometryType)
			{
				case GeometryType.Point:    return new PointGeometry();
				case GeometryType.Line:     return new LineGeometry();
				case GeometryType.Polygon:  return new PolygonGeometry();
				case GeometryType.MultiPoint: return new MultiPointGeometry();
				default: throw new ArgumentException("Unknown or invalid geometry type.");
			}
		}

    /// <summary>
    /// The Line value of 2 and the Polygon value of 3 match the counts that LineGeometry.IsValid
    /// and PolygonGeometry.IsValid test for.
    /// </summary>
    public static int MinimalNumberOfCoordinates(GeometryType geometryType)
    {
      switch (geometryType)
      {
        case GeometryType.Point:      return 1;
        case GeometryType.Line:       return 2;
        case GeometryType.Polygon:    return 3;
        case GeometryType.MultiPoint: return 1;
        default: throw new ArgumentException("Unknown or invalid geometry type.");
      }
    }
		
		/// <summary>
		/// Coordinates go through SetCoordinates, so the multi-coordinate types also rebuild their
		/// bounding box here.
		/// </summary>
		public static Geometry Create(GeometryType geometryType, List<Coordinate> coords)
		{
			Geometry geom = Create(geometryType);
			geom.SetCoordinates(coords);
			return geom;
		}
		#endregion
		
		#region Conversion to/from binary
		/// <summary>
		/// Writes the version, then the type code, then the content, then finishes the blob.
		/// ConvertFromBinary expects exactly this order.
		/// </summary>
		public void ConvertToBinary(Stream writeToMe)
		{
			if (writeToMe == null)
				throw new InvalidInputParameterException("writeToMe cannot be null.");

			// First create a BlobWrite to indicate that data stream is for a Geometry object.
			BlobWriter blobWriter = new BlobWriter(GeometryBlobMark, writeToMe);

			// Write georeference class version and geometry type
			blobWriter.WriteUInt16(_version);

			ushort geometryType = (ushort)GeometryType;
			// HasZ is read once, so the Z flag in the type code and the Z doubles written by
			// WriteContentToBinary always agree.
			bool hasZ = HasZ;
			if (hasZ)
				geometryType += 1000;

			blobWriter.WriteUInt16(geometryType);

			// Write content
			WriteContentToBinary(blobWriter, hasZ);

			// Write BlobWriter finish
			blobWriter.Finish();
		}

		/// <summary>
		/// Reads a UInt32 length, the mark, the version and the type code, then lets the new
		/// instance read its own content. A wrong mark or version throws before any content is
		/// read.
		/// </summary>
		public static Geometry ConvertFromBinary(Stream bytes)
		{
			Geometry geometry = null;
      BlobReader blobReader = new BlobReader(bytes);
      uint blobLength = blobReader.ReadUInt32();
      string mark = blobReader.ReadMark();
      
      if (mark != GeometryBlobMark) throw new InvalidBlobFormatException("Geometry");
      
      ushort version = blobReader.ReadUInt16();
      if (version != _version) throw new InvalidBlobVersionException("Geometry");

      // HARDCODED VALUE!  This offset actually belongs to
      // the Geometry.GeometryType enumeration and should be
      // an operation done after reading from the blob.

      int geometryType = blobReader.ReadUInt16();
      // A stored 1003 gives hasZ true and type 3 (polygon), while a stored 3 gives a polygon
      // without Z. A stored value of exactly 1000 counts as having no Z and falls through to the
      // default case.
      bool hasZ = geometryType > 1000;

      if (hasZ)
        geometryType -= 1000;

      // These literal codes must equal the values that ConvertToBinary writes from
      // (ushort)GeometryType, or a written blob will not read back as the same kind.
      switch (geometryType)
			{
				case 1: geometry = new PointGeometry();    break;
				case 2: geometry = new LineGeometry();     break;
				case 3: geometry = new PolygonGeometry();  break;
				case 4: geometry = new MultiPointGeometry();  break;
				default: throw new Exception("Unknown or invalid geometry type.");
			}

      // Read content
      geometry.ReadContentFromBinary(blobReader, hasZ);

			return geometry;
		}
		#endregion

		#region Copy
		/// <summary>
		/// Builds a fresh instance of the same concrete type and copies coordinates into it. A
		/// point copy takes only the first coordinate.
		/// </summary>
		public Geometry Copy()
		{
			Geometry newGeom = Create(GeometryType);
			newGeom.CopyCoordinatesFrom(GetCoordinates());
			return newGeom;
		}
		#endregion
	}

	/// <summary>
	/// Static geometry tests that work on parallel X and Y arrays rather than on Coordinate
	/// objects.
	/// </summary>
	internal class GeometryUtils
	{
		#region Line intersection algorithms
		/// <summary>
		/// True when each segment's end points lie on opposite sides of the other segment's line,
		/// or touch it. For example, (0,0)-(2,2) and (0,2)-(2,0) give SameSide -1 both ways, so
		/// they intersect.
		/// </summary>
		public static bool IsLineIntersectingLine(double x0, double y0, double x1, double y1,
		                                  double x2, double y2, double x3, double y3)
		{
			// A collision is detected if two end points are on different side of three end points.
			int side1 = SameSide(x0, y0, x1, y1, x2, y2, x3, y3);
			int side2 = SameSide(x2, y2, x3, y3, x0, y0, x1, y1);
		    // Using <= 0 rather than < 0 counts touching or collinear-overlapping segments as
		    // intersecting.
		    return (side1 <= 0) && (side2 <= 0);
		}
		#endregion

		#region Polyline intersection algorithms
		/// <summary>
		/// Bounds are inclusive and assume x0 &lt;= x1 and y0 &lt;= y1. Callers pass MinX, MinY,
		/// MaxX and MaxY.
		/// </summary>
		public static bool IsPointInsideRectangle(double x, double y, double x0, double y0, double x1, double y1)
		{
			return (x >= x0) && (x <= x1) && (y >= y0) && (y <= y1);
		}

		/// <summary>
		/// Ray casting: each edge from vertex i to the next vertex j that crosses the horizontal
		/// line through the point, left of the point, flips the result. The arrays may be open or
		/// closed, because a repeated closing vertex forms a zero-height edge that never counts.
		/// </summary>
		public static bool IsPointInsidePolygon(double[] x, double[] y, double pointX, double pointY)
		{
			bool inside = false;
			int  len = x.Length;
			for (int i = 0, j = 0; i < len; i++)
			{
				// j runs one vertex ahead of i and wraps to 0, so the last pass tests the closing
				// edge from the last vertex to the first.
				j++;
				if (j == len) j = 0;
				// The half-open straddle test guarantees y[j] != y[i] before dividing, and counts
				// a vertex shared by two edges only once. For the square (0,0),(2,0),(2,2),(0,2)
				// and the point (1,1), only edge (0,2)-(0,0) crosses at x=0 < 1, so the result is
				// true.
				if ((((y[i] < pointY) && (y[j] >= pointY)) ||
				     ((y[j] < pointY) && (y[i] >= pointY)))
				    && 
					(x[i]+(pointY-y[i])/(y[j]-y[i])*(x[j]-x[i])<pointX))
				{
					inside = !inside;
				}
			}
			return inside;
		}

		/// <summary>
		/// Returns true at once if either end point is inside. Otherwise it tests the segment
		/// against the rectangle edges that lie along y0, x0 and y1.
		/// </summary>
		public static bool IsLineIntersectingRectangle(double lx0, double ly0, double lx1, double ly1,
											       double x0, double y0, double x1, double y1)
		{
		    if (IsPointInsideRectangle(lx0, ly0, x0, y0, x1, y1) ||
		        IsPointInsideRectangle(lx1, ly1, x0, y0, x1, y1))
		        return true;
			if (IsLineIntersectingLine(lx0, ly0, lx1, ly1, x0, y0, x1, y0)) return true;			
			if (IsLineIntersectingLine(lx0, ly0, lx1, ly1, x0, y0, x0, y1)) return true;
			if (IsLineIntersectingLine(lx0, ly0, lx1, ly1, x0, y1, x1, y1)) return true;
									
			return false;
		}

		/// <summary>
		/// Checks the first vertex for containment, then each segment. Later vertices inside the
		/// rectangle are caught by the end point check in IsLineIntersectingRectangle.
		/// </summary>
		public static bool IsPolylineIntersectingRectangle(double[] x, double[] y, double x0, double y0, double x1, double y1)
		{
		    // An empty polyline intersects nothing, and a single vertex reduces to a
		    // point-in-rectangle test.
		    if (x.Length == 0) return false;
		    if (IsPointInsideRectangle(x[0], y[0], x0, y0, x1, y1)) return true;
		    if (x.Length == 1) return false;
			for (int i=1; i < x.Length; i++)
			{
				// Skips zero-length segments that come from repeated consecutive vertices.
				if (((x[i-1] != x[i]) || (y[i-1] != y[i])))
				    if (IsLineIntersectingRectangle(x[i - 1], y[i - 1],
												 x[i], y[i],
												 x0, y0, x1, y1) == true) return true;
			}
			return false;
		}
		#endregion

		#region Polygon intersection algorithms
		/// <summary>
		/// Treats the vertices as a ring: the edges first, then the closing edge, then containment
		/// of the rectangle inside the polygon.
		/// </summary>
		public static bool IsPolygonIntersectingRectangle(double[] x, double[] y, double x0, double y0, double x1, double y1)
		{
		    int len = x.Length;
		    if (len == 0) return false;
		    if (len == 1) return (IsPointInsideRectangle(x[0], y[0], x0, y0, x1, y1));

			if (IsPolylineIntersectingRectangle(x, y, x0, y0, x1, y1)) return true;
			// The closing edge from the last vertex back to the first is tested separately,
			// because the polyline test only covers consecutive pairs.
			if (IsLineIntersectingRectangle(x[len - 1], y[len - 1], x[0], y[0], x0, y0, x1, y1)) return true;
					
			// Still there is a posibility of rectangle inside polygon.
            if (IsPointInsidePolygon(x, y, x0, y0) || IsPointInsideRectangle(x[0], y[0], x0, y0, x1, y1)) return true;
			
			// Reached only when no edge touches the rectangle and the corner (x0,y0) lies outside
			// the polygon.
			return false;
		}
		#endregion
		#region Helpers
		/// <summary>
		/// Inclusive range test that works whichever of a or b is larger. IsBetween(5, 1, 3) checks
		/// 3 &gt;= 1 and 3 &lt;= 5 and returns true.
		/// </summary>
		private static bool IsBetween(double a, double b, double c)
		{
			return (b > a) ? ((c >= a) && (c <= b))
				           : ((c >= b) && (c <= a));
		}

		/// <summary>
		/// Classifies the points (px0,py0) and (px1,py1) against the line through (x0,y0)-(x1,y1).
		/// It returns -1 when they are on opposite sides, 1 when they are on the same side or
		/// collinear but outside the segment, and 0 when touching or overlapping.
		/// </summary>
		private static int SameSide(double x0, double y0, double x1, double y1,
		                           double px0, double py0, double px1, double py1)
		{
		    int side = 0;
		    double dx0, dy0, px, py, qx, qy, qpx, qpy;
		    
		    dx0 = x1-x0;
		    dy0 = y1-y0;

			px = px0-x0;
			py = py0-y0;

			qx = px1-x1;
			qy = py1-y1;

			// These are the signed cross products of the segment direction with each point's
			// offset. qpy measures from the second end point, which gives the same value because
			// that end point lies on the line.
			qpx=dx0*py-dy0*px;
			qpy=dx0*qy-dy0*qx;
			
			// When neither point is on the line, differing signs mean the points straddle it.
			if ((qpx!=0) && (qpy!=0))
				side = ((qpx<0) != (qpy<0)) ? -1 : 1;
			else if (dx0==0 && px==0 && qx==0)
			{
				// Vertical segment with both points on the same vertical line: 0 if either point's
				// y lies within [y0,y1], otherwise 1. For example, the segment (0,0)-(0,4) and the
				// points (0,3),(0,9) give 0.
				side = (IsBetween(y0, y1, py0) || IsBetween(y0, y1, py1)) ? 0 : 1;
			}
			else if (dy0==0 && py==0 && qy==0)
			{
				side = (IsBetween(x0, x1, px0) || IsBetween(x0, x1, px1)) ? 0 : 1;
			}
			// All remaining cases return 0: one point lies exactly on the line, or the points are
			// collinear with a slanted segment.
			return side;
		}
		#endregion
	}

	/// <summary>
	/// Base for the geometries stored as an ordered coordinate collection, with a cached X/Y
	/// bounding box.
	/// </summary>
	public abstract class MultiCoordinateGeometry : Geometry
	{
		private CoordinateCollection _coordinates;
		/// <summary>
		/// Holds only the X and Y extents. Z values never widen it.
		/// </summary>
		private WorldRectangle       _boundingBox = new WorldRectangle();
		
		public MultiCoordinateGeometry()
		{
			_coordinates = new CoordinateCollection(this);
		}
		
		public CoordinateCollection Coordinates
		{
			get { return _coordinates; }
			// Assigning a new collection does not rebuild _boundingBox.
			set { _coordinates = value; }
		}
		
		public override WorldRectangle BoundingBox
		{
			get { return _boundingBox; }
		}

		/// <summary>
		/// Plain average of X and Y. Z is dropped, and an empty collection returns Coordinate.Null.
		/// For example, (0,0) and (4,2) give (2,1).
		/// </summary>
		public override Coordinate CoordinateMean
		{
			get
			{
				int count = _coordinates.Count;
				if (count == 0)
				{
					return Coordinate.Null;
				}

				double x = 0.0, y = 0.0;
				for (int num = 0; num < count; num++)
				{
					x += _coordinates[num].X;
					y += _coordinates[num].Y;
				}
				return new Coordinate(x / count, y / count);
			}
		}

		public override bool HasZ
		{
			// Taken from the first coordinate only, and false when empty. This one flag decides
			// whether WriteContentToBinary writes a Z for every coordinate.
			get { return ((_coordinates.Count > 0) ? _coordinates[0].HasZ : false); }
		}

		public override List<Coordinate> GetCoordinates()
		{
			return _coordinates.CoordinateList;
		}

		public override void SetCoordinates(List<Coordinate> coords)
		{
			// Replaces the list, then rebuilds the box from scratch.
			_coordinates.CoordinateList = coords;
			SetBoundingBox();
		}
		
		/// <summary>
		/// Unlike SetCoordinates, this does not call SetBoundingBox.
		/// </summary>
		public override void CopyCoordinatesFrom(IEnumerable<Coordinate> coords)
		{
			_coordinates.Clear();
			foreach (Coordinate coord in coords)
				_coordinates.Add(coord);
		}
		#region Read from/write to binary
		/// <summary>
		/// Content layout: a UInt32 count, then X and Y doubles per coordinate, plus Z when hasZ is
		/// true.
		/// </summary>
		public override void WriteContentToBinary(BlobWriter blobWriter, bool hasZ)
		{
			blobWriter.WriteUInt32((uint)_coordinates.Count);
			foreach (Coordinate c in _coordinates)
			{
				blobWriter.WriteDouble(c.X);
				blobWriter.WriteDouble(c.Y);
				if (hasZ)
					blobWriter.WriteDouble(c.Z);
			}
		}
		
		public override void ReadContentFromBinary(BlobReader blobReader, bool hasZ)
		{
			uint storedCount = blobReader.ReadUInt32();
			// Counts that cannot fit in an int are rejected before any coordinates are read.
			if (storedCount > int.MaxValue)
				throw new InvalidBlobFormatException("Geometry");
			int count = (int)storedCount;

			_coordinates.Clear();
			// The box is reset and then grown by each point as it is read, so it matches the
			// loaded coordinates without a separate rebuild pass.
			_boundingBox = new WorldRectangle();
			
			for (int i = 0; i < count; ++i)
			{
				Coordinate c = new Coordinate();
				c.X = blobReader.ReadDouble();
				c.Y = blobReader.ReadDouble();
				if (hasZ)
					c.Z = blobReader.ReadDouble();
				_coordinates.Add(c);
				_boundingBox.AddPoint(c.X, c.Y);
			}
		}
		#endregion

		/// <summary>
		/// This method should be called when a new coordinate is added to this collection.
		/// Basically, clients should not call this method directly.
		/// </summary>
		internal void CoordinateAdded(Coordinate coord)
		{
			// Grows the box by one point without rescanning. It can only enlarge the box, so
			// removals need CoordinatesChanged instead.
			_boundingBox.AddPoint(coord.X, coord.Y);
		}
		
		internal void CoordinatesChanged()
		{
			SetBoundingBox();
		}

		/// <summary>
		/// Full rebuild. An empty collection leaves a freshly constructed WorldRectangle.
		/// </summary>
		internal void SetBoundingBox()
		{
			_boundingBox = new WorldRectangle();
			
			foreach (Coordinate c in _coordinates)
				_boundingBox.AddPoint(c.X, c.Y);
		}
	}

	public class LineGeometry : MultiCoordinateGeometry
	{
		public LineGeometry() {}


		public override GeometryType GeometryType
		{
			get { return GeometryType.Line; }
		}

		public override bool IsValid
		{
			// A line needs at least two coordinates, which matches MinimalNumberOfCoordinates.
			get { return (Coordinates.Count > 1); }
		}

		public override bool IntersectsWith(WorldRectangle rect)
		{
			// Cheap bounding-box rejection before the per-segment tests.
			if (!BoundingBox.IntersectsWith(rect))
				return false;

			// Lets construct x,y vertices
			double[] x = new double[Coordinates.Count];
			// Vertices are copied into parallel arrays because the GeometryUtils tests take X and
			// Y arrays.
			double[] y = new double[Coordinates.Count];
				
			// Convert coordinates to array
			for (int i = 0; i < Coordinates.Count; ++i)
			{
				x[i] = Coordinates[i].X;
				y[i] = Coordinates[i].Y;
			}
				
			// Now, lets check whether a polyline intersects with any side of Rectangle
			return GeometryUtils.IsPolylineIntersectingRectangle(x, y, rect.MinX, rect.MinY, rect.MaxX, rect.MaxY);
		}
	}

	public class MultiPointGeometry : MultiCoordinateGeometry
	{
		public MultiPointGeometry() {}

		public override GeometryType GeometryType
		{
			get { return GeometryType.MultiPoint; }
		}

		public override bool IsValid
		{
			// Valid even when it holds no points.
			get { return true; } // Always true
		}

		public override bool IntersectsWith(WorldRectangle rect)
		{
			if (!BoundingBox.IntersectsWith(rect))
				return false;
			
      // Intersects as soon as any single point lies in the rectangle. There is no segment test
      // between points.
      foreach (Coordinate coord in Coordinates)
      {
        if (rect.Contains(coord.X, coord.Y)) return true;
      }

      return false;
		}
	}
	
	/// <summary>
	/// Holds a single coordinate, with Coordinate.Null meaning the point is empty.
	/// </summary>
	public class PointGeometry : Geometry
	{
		private Coordinate _coordinate;

		public PointGeometry()
		{
			_coordinate = Coordinate.Null;
		}
        
		public PointGeometry(Coordinate coordinate)
		{
			_coordinate = coordinate;
		}
        
		public PointGeometry(double x, double y)
		{
			_coordinate.X = x;
			_coordinate.Y = y;
		}

		public PointGeometry(double x, double y, double z)
		{
			_coordinate.X = x;
			_coordinate.Y = y;
			_coordinate.Z = z;
		}

		public override GeometryType GeometryType
		{
			get { return GeometryType.Point; }
		}

		public override WorldRectangle BoundingBox
		{
			get
			{
				// A zero-size rectangle built on each call.
				WorldRectangle worldRect = new WorldRectangle(_coordinate.X,_coordinate.Y,_coordinate.X,_coordinate.Y);
				return worldRect;
			}
		}

		public override Coordinate CoordinateMean
		{
			get	{ return _coordinate; }
		}
		
		public override bool HasZ
		{
			get { return _coordinate.HasZ; }
		}

		public override bool IsValid
		{
			get	{ return _coordinate != Coordinate.Null; }
		}

		public override List<Coordinate> GetCoordinates()
		{
            List<Coordinate> coords = new List<Coordinate>();
            
            // An empty point yields an empty list rather than a list holding Coordinate.Null.
            if (_coordinate != Coordinate.Null)
                coords.Add(_coordinate);
            
            return coords;
		}
		
		public override void SetCoordinates( List<Coordinate> coords )
		{
            // Only the first coordinate is used and any others are ignored. An empty list makes
            // the point Coordinate.Null.
            if ( coords.Count == 0 )
                _coordinate = Coordinate.Null;
            else
                _coordinate = coords[0];
		}

		public override void CopyCoordinatesFrom(IEnumerable<Coordinate> coords)
		{
			IEnumerator<Coordinate> enumerator = coords.GetEnumerator();
			enumerator.Reset();
			// Takes the first element or, when the sequence is empty, Coordinate.Null.
			if (enumerator.MoveNext())
				_coordinate = enumerator.Current;
			else
				_coordinate = Coordinate.Null;
		}
		
		public override bool IntersectsWith(WorldRectangle rect)
		{
			return rect.Contains(_coordinate.X, _coordinate.Y);
		}

		public Coordinate Coordinate
		{
			get { return _coordinate; }
			set { _coordinate = value; }
		}

		/// <summary>
		/// Unlike the multi-coordinate types, no count precedes the point: only X, Y and an
		/// optional Z.
		/// </summary>
		public override void WriteContentToBinary(BlobWriter blobWriter, bool hasZ)
		{
			blobWriter.WriteDouble(_coordinate.X);
			blobWriter.WriteDouble(_coordinate.Y);
			if (hasZ)
				blobWriter.WriteDouble(_coordinate.Z);
		}
		
		public override void ReadContentFromBinary(BlobReader blobReader, bool hasZ)
		{
			// Reads back in the same X, Y, optional Z order that WriteContentToBinary uses.
			_coordinate.X = blobReader.ReadDouble();
			_coordinate.Y = blobReader.ReadDouble();
			if (hasZ)
				_coordinate.Z = blobReader.ReadDouble();
		}
	}

	public class PolygonGeometry : MultiCoordinateGeometry
	{
		public PolygonGeometry() {}
		
		public override GeometryType GeometryType
		{
			get { return GeometryType.Polygon; }
		}
		
		public override bool IsValid
		{
			// A polygon needs at least three coordinates, which matches
			// MinimalNumberOfCoordinates.
			get { return (Coordinates.Count > 2); }
		}

		public bool IsClosed()
		{
			// Closed means at least two coordinates with the first equal to the last.
			return ((Coordinates.Count > 1) && (Coordinates[0] == Coordinates[Coordinates.Count-1]));
		}

		public void Close()
		{
			// Appends a copy of the first coordinate. An empty or already-closed polygon is left
			// unchanged.
			if ((Coordinates.Count > 0) && !IsClosed())
				Coordinates.Add(Coordinates[0]);
		}

		/// <summary>
		/// Reads the Contents from binary.
		/// Note - UDP.NET for some reason needs to write the poly's count as the
		/// first thing in the poly's blob.  This was not the way the SDK .NET actually
		/// worked, but when being connected to the SDK's libraries, we must comply...
		/// </summary>
		/// <param name="blobReader">The blob reader.</param>
		/// <param name="hasZ">if set to <c>true</c> [has z].</param>
		public override void ReadContentFromBinary(BlobReader blobReader, bool hasZ)
		{
			// Content starts with a ring count, then the base count and coordinates. Only one ring
			// is expected. Debug.Assert checks this in debug builds only, so otherwise the value
			// is read and ignored.
			uint ringCount = blobReader.ReadUInt32(); 
			System.Diagnostics.Debug.Assert(ringCount == 1);
			base.ReadContentFromBinary(blobReader, hasZ);
		}

		/// <summary>
		/// Writes the content to binary.
		/// Note - UDP.NET for some reason needs to write the poly's count as the
		/// first thing in the poly's blob.  This was not the way the SDK .NET actually
		/// worked, but when being connected to the SDK's libraries, we must comply...
		/// </summary>
		/// <param name="blobWriter">The blob writer.</param>
		/// <param name="hasZ">if set to <c>true</c> [has z].</param>
		public override void WriteContentToBinary(BlobWriter blobWriter, bool hasZ)
		{
			uint ringCount = 1;
			// Always writes one ring before the base content, matching the layout
			// ReadContentFromBinary expects.
			blobWriter.WriteUInt32(ringCount); 
			base.WriteContentToBinary(blobWriter, hasZ);
		}

		public override bool IntersectsWith( WorldRectangle rect )
		{
			// Bounding-box rejection, then the edge and containment tests from GeometryUtils.
			if ( !BoundingBox.IntersectsWith(rect) )
				return false;

			// Lets construct x,y vertices
			double[] x = new double[Coordinates.Count];
			double[] y = new double[Coordinates.Count];
				
			// Convert coordinates to array
			for (int i = 0; i < Coordinates.Count; ++i)
			{
				x[i] = Coordinates[i].X;
				y[i] = Coordinates[i].Y;
			}
				
			// Now, lets check whether a polygon intersects with any side of Rectangle
			return GeometryUtils.IsPolygonIntersectingRectangle(x, y, rect.MinX, rect.MinY, rect.MaxX, rect.MaxY);
		}

        public bool IsPointInside(Coordinate coord)
        {
            // Points outside the bounding box are rejected before the ray-casting test.
            if (!BoundingBox.Contains(coord.X, coord.Y))
                return false;

            double[] x = new double[Coordinates.Count];
            double[] y = new double[Coordinates.Count];

            // Convert coordinates to array
            for (int i = 0; i < Coordinates.Count; ++i)
            {
                x[i] = Coordinates[i].X;
                y[i] = Coordinates[i].Y;
            }
            return GeometryUtils.IsPointInsidePolygon(x, y, coord.X, coord.Y);
        }
	}

}
