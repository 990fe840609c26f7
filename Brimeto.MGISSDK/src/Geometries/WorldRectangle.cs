/*
 * Keeps an axis-aligned bounding box in double coordinates, plus a flag that records whether any
 * extent has been set yet. A box gets its extent from Set, which swaps reversed corners so each
 * min is no larger than its max. It can also grow point by point through AddPoint, where the first
 * point on an unset box seeds all four bounds. Resize, AddMargin, Move and CenterAt reshape or
 * shift a box that is already set and throw if it is not. Intersect and Union combine two boxes,
 * and an empty intersection clears the flag while leaving the old bounds in place.
 */
using System;
using System.Collections.Generic;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.MGISSDK.Geometries
{
    public class WorldRectangle
    {
        /// <summary>
        /// Leaves the bounds at zero until Set or AddPoint gives them values, so Width, Height and
        /// Center give 0-based results here rather than throwing.
        /// </summary>
        public WorldRectangle()
        {
            _set = false;
        }

        public WorldRectangle(double xMin, double yMin, double xMax, double yMax)
        {
            this.Set(xMin, yMin, xMax, yMax);
        }

        /// <summary>
        /// Copies the fields directly, including the flag and any leftover bounds of an unset
        /// source, and does not reorder corners the way Set does.
        /// </summary>
        public WorldRectangle(WorldRectangle wr)
        {
            _minX = wr._minX;
            _minY = wr._minY;
            _maxX = wr._maxX;
            _maxY = wr._maxY;
            _set = wr._set;
        }

        #region Properties
        public double MinX
        {
            get { return _minX; }
        }

        public double MinY
        {
            get { return _minY; }
        }

        public double MaxX
        {
            get { return _maxX; }
        }

        public double MaxY
        {
            get { return _maxY; }
        }

        /// <summary>
        /// Does not check the flag, so on an unset box, such as one left by an empty Intersect,
        /// this reports the stale bounds.
        /// </summary>
        public double Width
        {
            get { return _maxX - _minX; }
        }

        public double Height
        {
            get { return _maxY - _minY; }
        }

        public Coordinate Min
        {
            get { return new Coordinate(_minX, _minY); }
        }

        public Coordinate Max
        {
            get { return new Coordinate(_maxX, _maxY); }
        }


        public Coordinate Center
        {
            get { return new Coordinate(((_minX + _maxX)) / 2, ((_minY + _maxY)) / 2); }
        }

        public bool IsSet
        {
            get { return _set; }
            // Setting this to true does not touch the bounds, so a box from the parameterless
            // constructor would then count as a 0,0,0,0 box.
            set { _set = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Swaps reversed corners after storing them, so Set(5, 1, 2, 4) gives minX 2, maxX 5, minY
        /// 1, maxY 4.
        /// </summary>
        public void Set(double xMin, double yMin, double xMax, double yMax)
        {
            _minX = xMin;
            _minY = yMin;
            _maxX = xMax;
            _maxY = yMax;
            _set = true;

            if (_minX > _maxX)
            {
                double temp = _minX;
                _minX = _maxX;
                _maxX = temp;
            }
            if (_minY > _maxY)
            {
                double temp = _minY;
                _minY = _maxY;
                _maxY = temp;
            }
        }

        public void Set(WorldRectangle wr)
        {
            Set(wr.MinX, wr.MinY, wr.MaxX, wr.MaxY);
        }

        /// <summary>
        /// On an unset box the first point makes a zero-size box, so AddPoint(3, 4) then
        /// AddPoint(1, 6) gives x 1..3 and y 4..6.
        /// </summary>
        public void AddPoint(double x, double y)
        {
            if (_set == true)
            {
                if (x < _minX)
                    _minX = x;
                if (x > _maxX)
                    _maxX = x;
                if (y < _minY)
                    _minY = y;
                if (y > _maxY)
                    _maxY = y;
            }
            else
            {
                _maxX = _minX = x;
                _maxY = _minY = y;
                _set = true;
            }
        }

        public void AddPoint(Coordinate coord)
        {
            AddPoint(coord.X, coord.Y);
        }

        /// <summary>
        /// An empty list leaves the box and its flag unchanged.
        /// </summary>
        public void AddList(System.Collections.Generic.List<Coordinate> coordinatesToAdd)
        {
            foreach (Coordinate coord in coordinatesToAdd)
            {
                AddPoint(coord.X, coord.Y);
            }
        }

        // resize the rectangle keeping same center
        public void Resize(double ratio)
        {
            // A ratio of 0 collapses the box onto its center, and a ratio of 2 on x 0..4 gives
            // center 2, span 8, and so -2..6. Unset and zero-size boxes throw a plain Exception,
            // not the not-set exception that Move and CenterAt use.
            if (ratio < 0)
                throw new ArgumentException("Resize ratio cannot be negative");
            if (_set == false)
                throw new Exception("Rectangle is not set");
            if (0.0 == this.Height || 0.0 == this.Width)
                throw new Exception("Rectangle cannot be resized");

            double xMid = (_minX + _maxX) / 2;
            double yMid = (_minY + _maxY) / 2;

            double xSpan = (_maxX - _minX) * ratio;
            double ySpan = (_maxY - _minY) * ratio;

            _minX = xMid - (xSpan / 2);
            _maxX = xMid + (xSpan / 2);
            _minY = yMid - (ySpan / 2);
            _maxY = yMid + (ySpan / 2);
        }

        // add a margin outside all around the rectangle
        public void AddMargin(double margin)
        {
            if (margin < 0)
                throw new ArgumentException("Margin cannot be negative");
            if (_set == false)
                throw new Exception("Rectangle is not set");

            // The margin is applied to every side, so width and height each grow by twice the
            // margin: a margin of 1 on x 0..4 gives -1..5.
            _minX -= margin;
            _maxX += margin;
            _minY -= margin;
            _maxY += margin;
        }

        // move the rectangle keeping same width/height
        public void Move(double dx, double dy)
        {
            if (false == _set)
                throw new WorldRectangleNotSetException();

            _minX += dx;
            _maxX += dx;
            _minY += dy;
            _maxY += dy;
        }

        // move the rectangle to have a certain center keeping with/height
        public void CenterAt(double x, double y)
        {
            if (false == _set)
                throw new WorldRectangleNotSetException();

            // Shifts by the distance from the current center to the target, so a box at x 0..4
            // (center 2) moved by CenterAt(10, y) gets dx 8 and becomes 8..12.
            Coordinate center = Center;
            double dx = x - center.X;
            double dy = y - center.Y;
            _minX += dx;
            _maxX += dx;
            _minY += dy;
            _maxY += dy;
        }

        // move the rectangle to have a certain center keeping with/height
        public void CenterAt(Coordinate coord)
        {
            CenterAt(coord.X, coord.Y);
        }

        // test if in our rectangle
        public bool Contains(double x, double y)
        {
            if (false == _set)
                throw new WorldRectangleNotSetException();

            // The bounds are inclusive, so points lying on an edge count as inside.
            return (x >= _minX && x <= _maxX && y >= _minY && y <= _maxY);
        }

        // test if in our rectangle
        public bool Contains(Coordinate coord)
        {
            if (false == _set)
                throw new WorldRectangleNotSetException();

            return (coord.X >= _minX && coord.X <= _maxX &&
                coord.Y >= _minY && coord.Y <= _maxY);
        }

        // test if our rectangle contains another one
        public bool Contains(WorldRectangle rect)
        {
            if (false == _set ||
                false == rect.IsSet)
                throw new WorldRectangleNotSetException();

            // Both boxes keep min no larger than max, so checking the two opposite corners is
            // enough to cover the whole of rect.
            return Contains(rect.MinX, rect.MinY) &&
                Contains(rect.MaxX, rect.MaxY);
        }

        /// <summary>
        /// This method 'modifies' the rectangle to become the overlap area between the two rectangles.
        /// </summary>
        /// <param name="other">The other rectangle to use for intersection</param>
        /// <returns> a boolean to indicate if there was an intersection i.e. the two rectangles overlapped.</returns>
        public bool Intersect(WorldRectangle other)
        {
            // Overlap is the largest min against the smallest max on each axis, so x 0..4 and 2..6
            // give 2..4.
            bool nonEmpty = false;

            if (this.IsSet && other.IsSet)
            {
                double maxMinX = System.Math.Max(_minX, other._minX);
                double maxMinY = System.Math.Max(_minY, other._minY);
                double minMaxX = System.Math.Min(_maxX, other._maxX);
                double minMaxY = System.Math.Min(_maxY, other._maxY);

                // Equality is allowed, so boxes that only touch give a zero-width result that
                // still counts as overlap. When there is no overlap, only the flag is cleared and
                // the previous bounds stay.
                if ((maxMinX <= minMaxX) && (maxMinY <= minMaxY))
                {
                    this.Set(maxMinX, maxMinY, minMaxX, minMaxY);
                    nonEmpty = true;
                }
            }

            // make sure we are not set if the intersection was empty
            if (false == nonEmpty)
                this.IsSet = false;

            return nonEmpty;
        }

        public static WorldRectangle Intersect(WorldRectangle a, WorldRectangle b)
        {
            // Works on a copy, so a is unchanged, and the result's IsSet shows whether the two
            // boxes overlapped.
            WorldRectangle result = new WorldRectangle(a);
            result.Intersect(b);
            return result;
        }

        /// <summary>
        /// This method returns a boolean if they intersect
        /// </summary>
        /// <returns>if the two regions intersect</returns>
        public bool IntersectsWith(WorldRectangle other)
        {
            // Uses the same test as Intersect but changes nothing, and returns false rather than
            // throwing when either box is unset.
            bool nonEmpty = false;

            if (this.IsSet && other.IsSet)
            {
                double maxMinX = System.Math.Max(_minX, other._minX);
                double maxMinY = System.Math.Max(_minY, other._minY);
                double minMaxX = System.Math.Min(_maxX, other._maxX);
                double minMaxY = System.Math.Min(_maxY, other._maxY);

                if ((maxMinX <= minMaxX) && (maxMinY <= minMaxY))
                {
                    nonEmpty = true;
                }
            }

            return nonEmpty;
        }

        public void Union(WorldRectangle other)
        {
            // An unset other is ignored, and an unset box simply takes other's bounds.
            if (other.IsSet)
            {
                if (false == IsSet)
                {
                    Set(other._minX, other._minY, other._maxX, other._maxY);
                }
                else
                {
                    _minX = System.Math.Min(_minX, other._minX);
                    _minY = System.Math.Min(_minY, other._minY);
                    _maxX = System.Math.Max(_maxX, other._maxX);
                    _maxY = System.Math.Max(_maxY, other._maxY);
                }
            }
        }

        public static WorldRectangle Union(WorldRectangle a, WorldRectangle b)
        {
            // Both inputs stay unchanged, and the result is unset only when both a and b are
            // unset.
            WorldRectangle result = new WorldRectangle(a);
            result.Union(b);
            return result;
        }

        public override string ToString()
        {
            if (!IsSet)
            {
                return "Not set";
            }
            else
            {
                return String.Format("minX = {0}, minY = {1}, maxX = {2}, maxY = {3}", _minX, _minY, _maxX, _maxY);
            }
        }

        public bool IsEqual(WorldRectangle other)
        {
            // Compares the bounds even when both boxes are unset, so two unset boxes with
            // different leftover bounds are unequal. All values must match exactly as doubles.
            return (_set == other._set && _minX == other._minX && _minY == other._minY && _maxX == other._maxX && _maxY == other._maxY);
        }

        #endregion

        #region Private data
        /// <summary>
        /// These bounds mean something only while _set is true, and every operation that sets the
        /// flag keeps each min no larger than its max.
        /// </summary>
        private double _minX, _minY;
        private double _maxX, _maxY;
        private bool _set;

        #endregion
    }
}
