using System.Drawing;
using System.Collections.Generic;

namespace Brimeto.MGISSDK.Utilities
{
  /// <summary>
  /// Class of utilities for drawing object and transformation.
  /// </summary>
  public static class DrawingUtilities
  {
    /// <summary>
    /// Edges count as inside; an empty point array returns true.
    /// </summary>
    public static bool Contains(Rectangle rectangle, Point[] devicePoints)
    {
      foreach (Point psPoint in devicePoints)
      {
        if (psPoint.X < rectangle.Left || psPoint.X > rectangle.Right
          || psPoint.Y < rectangle.Top || psPoint.Y > rectangle.Bottom)
        {
          return false;
        }
      }
      return true;
    }

		/// <summary>
		/// Clip (trim) the given polygon to the rectangle.
		/// </summary>
		/// <param name="polygonToClip">The polygon to clip.</param>
		/// <param name="clippingRectangle">The rectangle in to clip to.</param>
		/// <returns>The clipped polygon.</returns>
		public static Point[] ClipPolygon(Point[] polygonToClip, Rectangle clippingRectangle)
		{
			// The input is cloned because each pass replaces the array, leaving the caller's
			// polygon untouched.
			Point[] clippedPolygon = (Point[])polygonToClip.Clone();
			
			// Clipping against each side in turn gives the result for the whole rectangle; each
			// pass uses the previous output.
			ClipPlane(ref clippedPolygon, clippingRectangle, ClipSide.Left);
			ClipPlane(ref clippedPolygon, clippingRectangle, ClipSide.Right);
			ClipPlane(ref clippedPolygon, clippingRectangle, ClipSide.Top);
			ClipPlane(ref clippedPolygon, clippingRectangle, ClipSide.Bottom);
			
			return clippedPolygon;
		}

		/// <summary>
		/// Clip (trim) the polygon at one plane.
		/// </summary>
		/// <param name="polygonToClip">The polygon to clip - to be modified/destructed.</param>
		/// <param name="clippingRectangle">The rectangle in to clip to.</param>
		/// <param name="side">The plane (left, right, bottom, top) to clip against.</param>
		private static void ClipPlane(
			ref Point[] polygonToClip, 
			Rectangle clippingRectangle,
			ClipSide side
			)
		{
			// A polygon clipped away entirely stays empty through the remaining passes.
			if (polygonToClip.Length == 0)
				return;

			List<Point> pointsClipped = new List<Point>();

			// Starting from the last point closes the polygon, so the edge from last to first is
			// clipped too.
			Point previousPoint = polygonToClip[polygonToClip.Length - 1];
			foreach(Point currentPoint in polygonToClip)
			{
				if (Inside(currentPoint, clippingRectangle, side))
				{
					if (!Inside(previousPoint, clippingRectangle, side))
					{
						// Entering the inside half-plane adds the crossing point before the
						// current point.
						pointsClipped.Add(Intersect(currentPoint, previousPoint, clippingRectangle, side));
					}
					pointsClipped.Add(currentPoint);
				}
				else if (Inside(previousPoint, clippingRectangle, side))
				{
					// Leaving the inside half-plane adds only the crossing point.
					pointsClipped.Add(Intersect(previousPoint, currentPoint, clippingRectangle, side));
				}
				previousPoint = currentPoint;
			}
			polygonToClip = pointsClipped.ToArray();
		}

		/// <summary>
		/// Is the point inside the rectangle?
		/// </summary>
		/// <param name="point">The point to inspect.</param>
		/// <param name="rectangle">The rectangle in to clip to.</param>
		/// <param name="side">The plane (left, right, bottom, top) to clip against.</param>
		/// <returns>True if point is inside the rectangle, false otherwise.</returns>
		private static bool Inside(Point point, Rectangle rectangle, ClipSide side)
		{
			switch(side)
			{
				case ClipSide.Left: return point.X >= rectangle.Left;
				case ClipSide.Right: return point.X <= rectangle.Right;
				case ClipSide.Top: return point.Y >= rectangle.Top;
				case ClipSide.Bottom: return point.Y <= rectangle.Bottom;
				default: return false;
			}
		}

		/// <summary>
		/// Determine the intersection point between a line (2 points) and a rectangle.
		/// </summary>
		/// <param name="point1">Point1.</param>
		/// <param name="point2">Point2.</param>
		/// <param name="rectangle">The rectangle.</param>
		/// <param name="side">The plane (left, right, bottom, top) to clip against.</param>
		/// <returns>The intersection point.</returns>
		private static Point Intersect(
			Point point1, 
			Point point2,
			Rectangle rectangle, 
			ClipSide side)
		{
			Point intersectPoint = new Point();

			// Vertical or horizontal edges take the coordinate from point1, avoiding a zero or
			// infinite slope.
			if (point1.X == point2.X || point1.Y == point2.Y)
			{
				switch (side)
				{
					case ClipSide.Left:
						intersectPoint.X = rectangle.Left;
						intersectPoint.Y = point1.Y;
						break;
					case ClipSide.Right:
						intersectPoint.X = rectangle.Right;
						intersectPoint.Y = point1.Y;
						break;
					case ClipSide.Top:
						intersectPoint.X = point1.X;
						intersectPoint.Y = rectangle.Top;
						break;
					case ClipSide.Bottom:
						intersectPoint.X = point1.X;
						intersectPoint.Y = rectangle.Bottom;
						break;
				}
			}
			else
			{
				// The slope is negated, so the line is y = intercept - slope * x.
				double slope = (((double)point2.Y - (double)point1.Y) / ((double)point2.X - (double)point1.X)) * (-1.0);
				double intercept = (double)point1.Y + ((double)point1.X * slope);

				switch (side)
				{
					case ClipSide.Left:
						intersectPoint.X = rectangle.Left;
						// Results are truncated toward zero, so crossing points can be up to one
						// pixel off.
						intersectPoint.Y = (int)(intercept - ((double)intersectPoint.X * slope));
						break;
					case ClipSide.Right:
						intersectPoint.X = rectangle.Right;
						intersectPoint.Y = (int)(intercept - ((double)intersectPoint.X * slope));
						break;
					case ClipSide.Top:
						intersectPoint.Y = rectangle.Top;
						intersectPoint.X = (int)((intercept - (double)intersectPoint.Y) / slope);
						break;
					case ClipSide.Bottom:
						intersectPoint.Y = rectangle.Bottom;
						intersectPoint.X = (int)((intercept - (double)intersectPoint.Y) / slope);
						break;
				}
			}
			return intersectPoint;
		}

		/// <summary>
		/// Plane to clip against.
		/// </summary>
		private enum ClipSide { Left, Right, Top, Bottom };
  }
}
