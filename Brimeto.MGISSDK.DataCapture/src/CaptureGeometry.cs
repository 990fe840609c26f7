using System;
using System.Collections.Generic;
using System.Diagnostics;

using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Utilities;
using Brimeto.MGISSDK.Data.Common;
using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.DataCapture
{
	/// <summary>
	/// A single feature to edit.  Maintains a Geometry and the constructions
	/// that define it, and provides methods for capturing the geometry itself,
	/// while the CaptureManager handles other details of GPS data logging,
	/// accumulation, interpretation, selection of reported locations, etc.
	///
	/// To use this class, create an instance of CaptureGeometry through
	/// the CaptureManager class.  Use the point, polyline and polygon
	/// construction methods to build up the geometry.
	/// Ask for the geometry at any time using the Geometry property.
	///
	/// To complete the geometry, invoke the End() method.  This will
	/// trigger an Ended event.
	///
	/// To revert changes, invoke RevertToLastCheckPoint().
	/// This will restore the constructions to their state when SetCheckPoint() was last
	/// called.  Use ClearGeometry() to discard all user input.
	/// </summary>
	public class CaptureGeometry
	{
		private CaptureManager _captureManager = null;
	    private GeometryType _geometryType;
	    private Geometry _geometry = null;
		private double? _requiredAccuracy = null;
		private EstimatedAccuracy? _featureAccuracy = null;			// Estimated accuracy

		private List<Construction> _topConstructions =				// Top-level constructions for geometry
			new List<Construction>();
		/// <summary>
		/// SetCheckPoint and RevertToLastCheckPoint both copy the list. Later additions and
		/// removals on one list never reach the other. The Construction objects themselves are
		/// shared between them.
		/// </summary>
		private List<Construction> _topConstructionsAtLastCheckPoint =																// Copy taken at last checkpoint
			new List<Construction>();
		private bool _insideOffsetLine = false;						// True if currently inside PathConstruction
		private bool _insideReverseOrder = false;					// True if currently inside ReverseOrderConstruction
		private bool _changedSinceLastCheckPoint = false;			// True if saved topConstructions are out of date
		/// <summary>
		/// Layout of the rebuild buffer: index 0 is the GNSS construction slot (null while no point
		/// or track is running inside a path or reverse order), index 1 is the enclosing compound
		/// construction, and index 2 holds the reverse order construction when a path is nested in
		/// it. A BearingDistanceConstruction may be appended after the point it wraps. Any
		/// non-empty buffer counts as "in progress".
		/// </summary>
		private List<Construction> _rebuildBuffer =					// Buffer recently changed constructions
			new List<Construction>();

#region Class Management

        /// <summary>
		/// Constructor; called by CaptureManager to create
		/// a new CaptureGeometry instance.
		///
		/// The requiredAccuracy value is stored and exposed through RequiredAccuracy.
		/// </summary>
		internal CaptureGeometry(CaptureManager captureManager, GeometryType geometryType, double? requiredAccuracy)
		{
			_captureManager = captureManager;
            _geometryType = geometryType;
            // Starts with an empty geometry of the requested type. Later recalculations fill it in
            // place, except the point cases that replace it.
            _geometry = Geometry.Create(_geometryType);
			_requiredAccuracy = requiredAccuracy;
		}

#endregion ~ Class Management

#region Public Properties

        /// <summary>
		/// Gets geometry that corresponds to the current set of constructions
		/// </summary>
		public Geometry Geometry
		{
            get { return _geometry; }
		}

        /// <summary>
        /// Gets the geometry type this instance represents
        /// </summary>
        public GeometryType GeometryType
        {
            get { return this._geometryType; }
        }

		/// <summary>
		/// Gets required accuracy originally supplied when instance was created
		/// </summary>
		public double? RequiredAccuracy					{ get { return _requiredAccuracy; } }

		/// <summary>
		/// This array returns the construction objects currently used in this CaptureGeometry.
		/// </summary>
		/// <remarks>
		/// Note that the contents of this array can change at any time. Only the collection
		/// itself is read-only. You are allowed to read the content only.
		/// </remarks>
		public List<Construction> Constructions			{ get { return _topConstructions; } }

#endregion ~ Public Properties

#region More Properties

        /// <summary>
		/// Gets true if someone is interactively driving the construction
		/// of this geometry; false if the geometry is static.
		/// </summary>
		public bool IsInProgress						{ get { return (_rebuildBuffer.Count > 0); } }

		/// <summary>
		/// True if currently inside a path (an offset line)
		/// </summary>
		public bool IsInOffsetLine						{ get { return _insideOffsetLine; } }

		/// <summary>
		/// True if any construction in the _rebuildBuffer is a BearingDistanceConstruction.
		/// </summary>
		public bool IsPointOffsetApplied
		{
			get
			{
                // The whole buffer is scanned because the offset construction is appended after
                // the point it wraps, not stored at a fixed index.
                foreach ( Construction construction in _rebuildBuffer )
                {
                    if ( construction is BearingDistanceConstruction )
                    {
                        return true;
                    }
                }

				return false;
			}
		}
		
		/// <summary>
		/// True if currently inside a ReverseOrderConstruction
		/// </summary>
		public bool IsInReverseOrder					{ get { return _insideReverseOrder; } }
		
		/// <summary>
		/// True if the constructions have changed since the last checkpoint.
		/// </summary>
		public bool ChangedSinceLastCheckPoint			{ get { return _changedSinceLastCheckPoint; } }

		/// <summary>
		/// True if currently inside an offset line or a reverse order construction.
		/// </summary>
		private bool InOffsetLineOrReverseOrder			{ get { return IsInOffsetLine || IsInReverseOrder; } }

		/// <summary>
		/// This attribute returns the horizontal and vertical accuracy of the feature.
		/// </summary>
		public EstimatedAccuracy FeatureAccuracy
		{
			get
			{
                // Accuracy is computed lazily. It stays null until a recalculation or the first
                // read, after which it is cached until the next RecalculateGeometry.
                if ( !_featureAccuracy.HasValue )
                { 
                    RecalculateAccuracy(); 
                }

				return _featureAccuracy.GetValueOrDefault();
			}
		}

#endregion ~ More Properties

#region Public Events

        /// <summary>
		/// Delegate for Changed event.  Called when geometry or constructions change.
		/// </summary>
		public event CaptureGeometryChangedEventHandler Changed;

		/// <summary>
		/// Delegate for Ended event.  Geometry is complete.
		/// </summary>
		public event EventHandler Ended;

		/// <summary>
		/// Delegate for Cancelled event.  Geometry is cancelled.
		/// </summary>
		public event EventHandler Cancelled;

#endregion ~ Public Events

#region Public Methods

        /// <summary>
        /// <para>Cancel the entire geometry and the associated constructions.</para>
        /// <para>This function will replace the existing <see cref="Geometry"/> object with 
        /// a newly-created object of the same type.</para>
        /// <para>A <see cref="Cancelled"/> event is fired after the geometry has been cancelled.</para>
        /// </summary>
        public void Cancel()
        {
			// Reset Geometry
            _geometry = Geometry.Create(this._geometryType);

			// If not saved yet, let the CaptureManager know to stop calling this instance
			if (_rebuildBuffer.Count > 0)
			{
				// Only an instance with open constructions is registered with the CaptureManager,
				// so deregistration is skipped when the buffer is empty.
				_captureManager.RemoveFromActiveList(this);
			}

			// Clear all constructions (temp & top-level execution paths)
			_rebuildBuffer.Clear();
			// Cancel does not fire Changed. Only the Cancelled event is raised.
			_topConstructions.Clear();

			// Fire Cancelled event
			if (Cancelled != null)
			{
				Cancelled(this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// <para>End the geometry after all constructions have been completed.</para>
        /// <para>A <see cref="Ended"/> event is fired after the geometry has been saved.
        /// If <see cref="IsInProgress"/> is true, an <see cref="ApplicationException"/> is thrown.</para>
        /// </summary>
        public void End()
        {
            // A path or reverse order that was started but not ended keeps the buffer non-empty,
            // so End throws even when no GNSS capture is running.
            if ( IsInProgress )
            {
                throw new System.ApplicationException("Can't end geometry capture while constructions are in progress");
            }

			// Fire Ended event
            if ( Ended != null )
            {
                Ended(this, EventArgs.Empty);
            }
		}

        /// <summary>
		/// Clear the results of construction methods like AddSinglePoint(), Start/EndAveragePoint(),
		/// Start/EndOffsetLine(), etc.
		/// </summary>
		public void ClearGeometry()
		{
            if ( _rebuildBuffer.Count > 0 )
            { 
                _captureManager.RemoveFromActiveList(this); 
            }

			_topConstructions.Clear();
			_rebuildBuffer.Clear();
			_insideOffsetLine = false;
			_insideReverseOrder = false;
			// With no constructions, point geometry gets a new empty PointGeometry, and line,
			// polygon and multipoint geometries end up with no coordinates.
			RecalculateGeometry();
			FireChangedEvent(false);
		}

        /// <summary>
		/// Set the current set of constructions as a checkpoint for future comparison.
		/// </summary>
		public void SetCheckPoint()
		{
			// Copy current constructions
			_topConstructionsAtLastCheckPoint = new List<Construction>(_topConstructions);

			// This will cause current constructions to be ignored in the future check
			_changedSinceLastCheckPoint = false;
		}

        /// <summary>
		/// Roll back constructions to the last checkpoint [SetCheckPoint()]
		/// </summary>
		public void RevertToLastCheckPoint()
		{
			// Discard any changes since last checkpoint
			_topConstructions = new List<Construction>(_topConstructionsAtLastCheckPoint);
			RecalculateGeometry();
			// FireChangedEvent always sets _changedSinceLastCheckPoint to true, so the reset to
			// false has to come after this call, not before it.
			FireChangedEvent(false);

			// Current constructions now match the restored checkpoint
			_changedSinceLastCheckPoint = false;
		}

        /// <summary>
		/// Called when the GNSS construction has changed one
		/// of the constructions we are listening to, indicating that the Geometry
		/// may have changed.
		/// </summary>
		internal void GnssConstructionChanged()
		{
            if ( _rebuildBuffer.Count == 0 ) return;

			// Nothing to do for a single-position construction
			Construction construction = _rebuildBuffer[0];
            // A single-position construction is left alone until it closes. The Changed event for
            // it comes only from GnssConstructionClosed.
            if ( construction.IsSinglePosition ) return;

			// Recalculate interior construction results
            foreach ( Construction construction2 in _rebuildBuffer )
            {
                // Only non-GNSS entries are recalculated here, such as a path, reverse order or
                // bearing/distance construction. GnssConstructionClosed recalculates every entry.
                if ( !(construction2 is GNSSConstruction) )
                {
                    construction2.Recalculate();
                }
            }

			// Recalculate outermost construction, firing Changed() event
			RecalculateGeometry();
			FireChangedEvent(true);
		}

        /// <summary>
		/// Called when one of the constructions we are listening
		/// to closes its AveragePoint or Track.  This might indicate that all constructions
		/// are finished, in which case the geometry is complete [IsInProgress == false].
		/// </summary>
		internal void GnssConstructionClosed()
		{
			// Recalculate interior construction results
            foreach ( Construction construction in _rebuildBuffer )
            {
                construction.Recalculate();
            }

			// Recalculate outermost construction, firing Changed() event
			RecalculateGeometry();
			FireChangedEvent(false);

			// Inside an offset line or reverse order, only free the GNSS construction slot;
			// otherwise the capture is finished
			if ( InOffsetLineOrReverseOrder )
			{
				// The slot is nulled rather than removed so the enclosing construction stays at
				// index 1, where the next StartAveragePoint or StartTrack expects it. The buffer
				// stays non-empty, so IsInProgress remains true until the path or reverse order is
				// ended.
				_rebuildBuffer[0] = null;
			} 
			else 
			{
				_rebuildBuffer.Clear();
			}
		}

        /// <summary>
		/// Recalculate Geometry based upon _topConstructions.
		/// </summary>
		protected void RecalculateGeometry()
		{
            switch ( _geometryType )
            {
                case GeometryType.Point:
                    Debug.Assert(_geometry is PointGeometry);
                    // More than one top-level construction is logged as an error, and the geometry
                    // and accuracy are left unchanged. StartAveragePoint and SetGISCoordinate
                    // clear the list for point geometry to keep at most one.
                    if ( _topConstructions.Count > 1 )
                    {
                        string msg = string.Format("Point geometry contains {0} constructions in CaptureGeometry.Recalculate()", _topConstructions.Count);
					    Brimeto.MGISSDK.Utilities.Log.Instance.Error(msg);
                        Debug.Assert(false, msg);

                    } 
                    else
                    {
                        // Default case, no point found
                        ((PointGeometry)_geometry).Coordinate = Coordinate.Null;

                        // A point is produced only when the single construction yields exactly one
                        // output position. Zero positions, for example a point with no accepted
                        // fixes yet, leave the geometry empty.
                        if (_topConstructions.Count == 1 && _topConstructions[0].OutputPositions.Count == 1)
                        {
                            Wgs84Position gisCoordinate = _topConstructions[0].OutputPositions[0];
                            Coordinate coordinate = new Coordinate(gisCoordinate.Longitude, gisCoordinate.Latitude, gisCoordinate.Height);
                            ((PointGeometry)_geometry).Coordinate = coordinate;

                            _featureAccuracy = new EstimatedAccuracy(gisCoordinate);
                        }
                        else
                        {
                            // This replaces the geometry object itself, not just its coordinate. A
                            // reference obtained earlier from Geometry will no longer see updates.
                            // The same replacement happens in Cancel.
                            _geometry = new PointGeometry();

                            _featureAccuracy = new EstimatedAccuracy();
                        }
                    }
                    break;
                case GeometryType.Line:
                case GeometryType.Polygon:
                case GeometryType.MultiPoint:
                    Debug.Assert(_geometry is MultiCoordinateGeometry);
                    MultiCoordinateGeometry multiCoordinateGeometry = (MultiCoordinateGeometry)_geometry;
                    // Coordinates are rebuilt from scratch on every call, in top-level
                    // construction order and then each construction's output order. Nothing is
                    // updated incrementally.
                    multiCoordinateGeometry.Coordinates.Clear();

                    foreach ( Construction construction in _topConstructions )
                    {
                        foreach ( Wgs84Position wgs84Position in construction.OutputPositions )
                        {
                            Coordinate coordinate = new Coordinate(wgs84Position.Longitude, wgs84Position.Latitude, wgs84Position.Height);
                            multiCoordinateGeometry.Coordinates.Add(coordinate);
                        }
                    }

                    // Accuracy covers all positions of all top-level constructions. For a point,
                    // only the single position is used.
                    RecalculateAccuracy();
                    break;
                default:
                    Debug.Assert(false); // Shouldn't get here ever
                    break;
            }
		}

        /// <summary>
		/// Accuracy comes from the output positions of all top-level constructions.
		/// </summary>
		private void RecalculateAccuracy()
		{
			// Make a list of all feature positions
			List<Wgs84Position> gisCoordinates = new List<Wgs84Position>();

            foreach ( Construction construction in _topConstructions )
            {
                if ( construction.OutputPositions.Count > 0 )
                {
                    gisCoordinates.AddRange(construction.OutputPositions);
                }
            }

			// ... and compute accuracy for this list.
			_featureAccuracy = new EstimatedAccuracy(gisCoordinates);
		}

        /// <summary>
		/// Fire a Changed event, noting whether the event is incremental or not
		/// </summary>
		private void FireChangedEvent(bool incremental)
		{
            // Indicate we have changed relative to last checkpoint
            _changedSinceLastCheckPoint = true;

            if ( Changed != null )
			{
				// Incremental is true only for GNSS updates and AddGISCoordinate. Every other
				// change is reported as non-incremental.
				Changed(this, incremental);
			}
		}

        /// <summary>
		/// Start capturing a POINT 
		/// </summary>
		public void StartAveragePoint()
		{
			// Path or PointOffset
			if ( InOffsetLineOrReverseOrder || _rebuildBuffer.Count <= 0 )
			{
			}
			else
			{
				throw new Exception("Cannot start a point while collecting some other geometry part");
			}

            // Inside a compound construction the buffer must hold 2 entries (slot plus path or
            // reverse order) or 3 (slot, path, enclosing reverse order). Any other count means the
            // start/end calls were mismatched.
            if (InOffsetLineOrReverseOrder && _rebuildBuffer.Count != 2 && _rebuildBuffer.Count != 3)
            {
                throw new Exception("CaptureGeometry internal status error");
            }

			// Add to CaptureManager's active construction list and get calculator back
			AveragePointConstruction calculator = _captureManager.StartAveragePoint(this);

			// Add to group being built or top-level geometry, as appropriate
			if ( GeometryType == GeometryType.Point )
			{
				// Delete previously existing constructions for POINT geometry
				_topConstructions.Clear();
			}

			// For point geometry, earlier top-level constructions were discarded above, so the new
			// average point is the only one. Inside a path or reverse order, the calculator goes
			// into the compound at index 1. That compound is already in the top-level list.
			if ( InOffsetLineOrReverseOrder )
			{
				// Store AveragePoint construction in first position of the rebuild buffer
				_rebuildBuffer[0] = calculator;
                // NOTE: The _rebuildBuffer has the enclosing compound construction in index 1;
                //       add this calculator to it.
                CompoundConstruction enclosingConstruction = _rebuildBuffer[1] as CompoundConstruction;
                enclosingConstruction.AddConstruction(calculator);
			}
			else
			{
				// Add Construction to collections
				_topConstructions.Add(calculator); 

				// Store in _rebuildBuffer so we can find it quickly if GPS construction changes
				_rebuildBuffer.Add(calculator);
			}
			
		}

        /// <summary>
		/// End capturing a POINT 
		/// </summary>
		public void EndAveragePoint()
		{
			if ( _rebuildBuffer.Count == 0 ) 
			{
				throw new Exception("No point to stop");
			}
			
			// Tell the capture manager to stop capturing this construction
			_captureManager.EndAveragePoint();
		}

        /// <summary>
		/// Start capturing a POINT track
		/// </summary>
		public void StartTrack()
		{
			// Path or PointOffset
			if ( InOffsetLineOrReverseOrder ||_rebuildBuffer.Count <= 0 )
			{
			}
			else
			{
				throw new Exception("Cannot start a track while collecting some other geometry part");
			}

            if ( InOffsetLineOrReverseOrder && _rebuildBuffer.Count != 2 && _rebuildBuffer.Count != 3 )
            {
                throw new Exception("CaptureGeometry internal status error");
            }

			// Add to CaptureManager's active construction list and get calculator back
			TrackConstruction calculator = _captureManager.StartTrack(this);

			if ( InOffsetLineOrReverseOrder )
			{
				// Store Track construction in first position of the rebuild buffer
				_rebuildBuffer[0] = calculator;
				// NOTE: The _rebuildBuffer has the enclosing compound construction in index 1;
				//       add this calculator to it.
				CompoundConstruction enclosingConstruction = _rebuildBuffer[1] as CompoundConstruction;
				enclosingConstruction.AddConstruction(calculator);
			}
			else
			{
				// Add Construction to collections
				_topConstructions.Add(calculator);

				// Store in _rebuildBuffer so we can find it quickly if GPS construction changes
				_rebuildBuffer.Add(calculator);
			}
		}
		
		/// <summary>
		/// End capturing a POINT track
		/// </summary>
		public void EndTrack()
		{
			if ( _rebuildBuffer.Count == 0 )
			{
				throw new Exception("No track to stop");
			}

			// Tell the capture manager to stop capturing this construction
			_captureManager.EndTrack();
		
		}

        /// <summary>
		/// Add one GPS position from CaptureManager.PositionSource as a point
		/// </summary>
		public AddPointResult AddSinglePoint()
		{
			AddPointResult result;

			IPositionSource positionSource = _captureManager.PositionSource;
			GnssPosition mostRecent = positionSource.MostRecentPosition;
			// Both a live position stream and at least one received position are needed. Otherwise
			// no construction is started and the constructions are not touched.
			if (positionSource.ReceivingPositions && mostRecent != null)
			{
				StartAveragePoint();
				// EndAveragePoint is called even when the position is rejected, so the average
				// point is never left open. A rejected position is reported as a bad-accuracy
				// failure.
				bool positionAdded = _captureManager.AddInputPosition(mostRecent);
				EndAveragePoint();
				result = positionAdded ? AddPointResult.Succeeded : AddPointResult.FailedBadAccuracy;
			}
			else
			{
				result = AddPointResult.FailedNoPosition;
			}

			return result;
		}

        /// <summary>
		/// Get the number of positions currently collected in a GNSS construction;
		/// this can be 0 if we are not within a GNSS construction right now.
		/// For an AveragePointConstruction this is the number of good positions logged,
		/// otherwise the number of output positions.
		/// </summary>
		public int GnssConstructionPositionCount
		{
			get
			{
				if ( _rebuildBuffer.Count == 0 )
				{
					return 0;
				}

				Construction construction = _rebuildBuffer[0];

                if ( construction is AveragePointConstruction )
                {
                    // For an average point this counts accepted fixes, which may differ from its
                    // output positions, since averaging can produce a single output.
                    return (construction as AveragePointConstruction).GoodPositionsLogged;
                }
                else
                {
                    return construction.OutputPositions.Count;
                }
			}
		}

		/// <summary>
		/// Not supported; always throws.
		/// </summary>
		public void SetInsertPosition(int insertPosition)
		{
			throw new Exception("SetInsertPosition is not implemented yet");
		}

        /// <summary>
		/// Apply a bearing and distance offset to the last top-level construction,
		/// which must be an AveragePoint construction; throws if not in the correct state.
		/// </summary>
		public void SetPointOffset(double bearing, double bearingAccuracy, double horizontalDistance, double horizontalAccuracy, double verticalDistance, double verticalAccuracy)
		{
			// Only an open path blocks this; a point offset is not rejected merely because a
			// reverse order is open.
			if ( _insideOffsetLine )
			{
				throw new Exception("Cannot call SetPointOffset while inside a path.");
			}
            
            if ( bearingAccuracy < 0 || horizontalAccuracy < 0 || verticalAccuracy < 0 )
            {
                throw new Exception("Accuracy cannot have negative values.");
            }

			int count = _topConstructions.Count;
			// The offset always applies to the last top-level construction, and it must be an
			// AveragePointConstruction.
			Construction construction = count > 0 ? _topConstructions[count - 1] : null;
            AveragePointConstruction averagePointConstruction = construction as AveragePointConstruction;

            if ( averagePointConstruction == null )
			{
				throw new Exception("Cannot call SetPointOffset without an AveragePointConstruction.");
			}
			
			// OK - translate construction
			BearingDistanceConstruction result = new BearingDistanceConstruction(
                                                 bearing, 
			                                     bearingAccuracy, 
			                                     horizontalDistance, 
                                                 horizontalAccuracy, 
                                                 verticalDistance, 
                                                 verticalAccuracy);
			// The bearing/distance construction wraps the point and replaces it at the same
			// top-level index, so the order of constructions is preserved.
			result.AddConstruction(averagePointConstruction);
			// replace in _topConstructions
			_topConstructions[count - 1] = result;
			
			// While the point is still being captured (it sits in slot 0), the offset joins the
			// rebuild buffer. GNSS updates then recalculate it, and IsPointOffsetApplied reports
			// true. Otherwise the point is complete, so the offset is computed once here.
			if ( _rebuildBuffer.Count > 0 && _rebuildBuffer[0] == averagePointConstruction )
			{
				// Add to end of rebuild buffer
				_rebuildBuffer.Add(result);
			}
			else
			{
				// Immediate recalculation; construction must be over
				result.Recalculate();

				RecalculateGeometry();
				FireChangedEvent(false);
			}
		}

        /// <summary>
		/// Reverse the direction of any construction added after
		/// this point until EndReverseOrder() is called.  Throws for point geometry
		/// or while another geometry part is being collected.
		/// </summary>
		public void StartReverseOrder()
		{
            // Not supported for POINT geometry
            if (_geometryType == GeometryType.Point)
            {
                throw new Exception("Cannot start ReverseOrder while collecting point geometry");
            }

            // No nesting within other geometry construction
            if (_rebuildBuffer.Count > 0)
            {
                throw new Exception("Cannot start ReverseOrder while collecting some other geometry part");
            }

			// Create a new construction
			ReverseOrderConstruction result = new ReverseOrderConstruction();

            // Store for rebuild
            _topConstructions.Add(result);
            // Same 2-entry layout as a path: an empty GNSS slot at index 0, then the reverse order
            // at index 1.
            _rebuildBuffer.Add(null);
            _rebuildBuffer.Add(result);

			_insideReverseOrder = true;
		}

        /// <summary>
		/// Finish a reverse order construction, as in StartReverseOrder.
		/// </summary>
		public void EndReverseOrder()
		{
			// No state check is made here. The buffer is cleared unconditionally after the final
			// recalculation.
			_insideReverseOrder = false;

			// Refresh last position
			RecalculateGeometry();
			FireChangedEvent(false);

            // Clear the buffer
			_rebuildBuffer.Clear();
		}

        /// <summary>
		/// Start recording a new offset line from the current user position
		/// </summary>
		public void StartOffsetLine(double horizontalDistance, double horizontalDistanceAccuracy, double verticalDistance, double verticalDistanceAccuracy, bool isRightSide)
		{
            // Not supported for POINT geometry
            if ( _geometryType == GeometryType.Point )
            {
                throw new Exception("Cannot start a path while collecting point geometry");
            }

            if (horizontalDistanceAccuracy < 0 || verticalDistanceAccuracy < 0)
            {
                throw new Exception("Accuracy cannot have negative values.");
            }

			// No nesting within other geometry construction
			if ( _insideReverseOrder )
			{
                // Inside a reverse order the _rebuildBuffer must hold exactly two entries:
                //    the empty GNSS construction slot and the ReverseOrderConstruction
                bool forPointsInReverseOrderCase = (_rebuildBuffer.Count == 2 && _rebuildBuffer[0] == null && _rebuildBuffer[1].ConstructionType == ConstructionType.ReverseOrder);
                if ( !forPointsInReverseOrderCase )
                {
                    throw new Exception("Cannot start a path while collecting some other geometry part");
                }
			} 
			else if ( _rebuildBuffer.Count > 0 )
			{   
				throw new Exception("Cannot start a path while collecting some other geometry part");
			}

			// The path is told whether it belongs to a polygon geometry.
			PathConstruction result = new PathConstruction(_geometryType == GeometryType.Polygon);
			result.SetPerpendicularOffset( 
				        horizontalDistance, 
				        horizontalDistanceAccuracy, 
				        verticalDistance, 
				        verticalDistanceAccuracy, 
				        !isRightSide);
            if (_insideReverseOrder)
            {
                // Add the path to the enclosing reverse order construction
                // and make the path the active compound construction
                Construction nextConstruction = _rebuildBuffer[1];
                (nextConstruction as CompoundConstruction).AddConstruction(result);
                // The path takes over index 1 so new points and tracks are added to the path, not
                // directly to the reverse order. The reverse order moves to index 2 below, giving
                // the 3-entry layout.
                _rebuildBuffer[1] = result;

                // Add this previously existing construction to the end of the buffer
                _rebuildBuffer.Add(nextConstruction);
            }
            else
            {
                // Store for calculation
                _topConstructions.Add(result);

                // Store for rebuild [two entries:  unused GPS construction slot, then path]
                _rebuildBuffer.Add(null);
                _rebuildBuffer.Add(result);
            }

			// Mark the state of the world
			_insideOffsetLine = true;
		}

        /// <summary>
		/// Finish recording an offset line, as in StartOffsetLine.
		/// </summary>
		public void EndOffsetLine()
		{
			_insideOffsetLine = false;

			// Refresh last position
            if (_insideReverseOrder)
            {
                // The path just finished contributes to the reverse order at index 2. The reverse
                // order must be recalculated before RecalculateGeometry reads the top-level output
                // positions.
                _rebuildBuffer[2].Recalculate();
            }

			RecalculateGeometry();
			FireChangedEvent(false);

            if (_insideReverseOrder)
            {
                // Clear the buffer of the construction we used. 
                // But, keep the reverse order on the top level for further recording.
                Construction nextConstruction = _rebuildBuffer[2];
                // Restores the 2-entry reverse order layout: null slot at 0, reverse order at 1.
                // This lets further points, tracks or paths pass the count checks in the Start
                // methods.
                _rebuildBuffer[1] = nextConstruction;
                _rebuildBuffer[0] = null;
                _rebuildBuffer.RemoveAt(2); // To keep [0] as null
            } 
            else
            {
                _rebuildBuffer.Clear();
            }
		}

        /// <summary>
		/// Append a list of Wgs84Position objects as a track to the top-level
		/// constructions.  Throws for point geometry or while another geometry
		/// part is being collected.
		/// </summary>
		public void InsertGISCoordinates(List<Wgs84Position> gisCoordinates)
		{
            // Not supported for POINT geometry
            if (_geometryType == GeometryType.Point)
            {
                throw new Exception("Cannot insert GIS coordinates while collecting point geometry");
            }

			if ( _rebuildBuffer.Count > 0 )
			{   
                throw new Exception("Cannot insert GIS coordinates while collecting some other geometry part");
			} 

			// OK - add construction
			ManualTrackConstruction construction = new ManualTrackConstruction();
			// The whole coordinate list becomes one top-level track construction, with its
			// positions kept in list order.
			construction.SetCoordinates(gisCoordinates);
			
			// Add to top-level Constructions
			_topConstructions.Add(construction);

			// Make sure geometry is recalculated
			RecalculateGeometry();
			FireChangedEvent(false);
		}

		/// <summary>
		/// Insert a user-input GPS coordinate to the end of the top-level constructions list
		/// </summary>
		public void AddGISCoordinate(Wgs84Position gisCoordinate)
		{
            // Not supported for POINT geometry
            if (_geometryType == GeometryType.Point)
            {
                throw new Exception("Cannot add GIS coordinates in a point geometry");
            }

			if ( _rebuildBuffer.Count > 0 )
			{
                throw new Exception("Cannot add GIS coordinates while collecting some other geometry part");
			}

			// OK - add construction
			ManualPointConstruction construction = new ManualPointConstruction(
                gisCoordinate.Latitude, 0, 
                gisCoordinate.Longitude, 0, 
                gisCoordinate.Height, 0);

			// Output positions must be calculated before the construction is added, because
			// RecalculateGeometry reads them right away.
			construction.Recalculate();

			// Add to top-level Constructions
			_topConstructions.Add(construction);

			// Make sure geometry is recalculated
			RecalculateGeometry();
			// Reported as an incremental change, unlike the other manual coordinate methods.
			FireChangedEvent(true);
		}

        /// <summary>
		/// Insert a user-input GPS coordinate as the top-level constructions
        /// for POINT geometry only
		/// </summary>
		public void SetGISCoordinate(Wgs84Position gisCoordinate)
		{            
            // Only supported for POINT geometry
            if (_geometryType != GeometryType.Point)
            {
                throw new Exception("Cannot set a GIS coordinate in a non-point geometry");
            }

			if ( _rebuildBuffer.Count > 0 )
			{   
                throw new Exception("Cannot set a GIS coordinate while collecting some other geometry part");
			}

            // SetGISCoordinate split the accuracy into two parts
            // because it uses ManualPointConstruction
            double horizontalAccuracy = gisCoordinate.HorizontalAccuracy.GetValueOrDefault();
            double verticalAccuracy = gisCoordinate.VerticalAccuracy.GetValueOrDefault();
            if ( horizontalAccuracy != 0 )
            {
                // Splits a combined horizontal accuracy into equal per-axis values for latitude
                // and longitude. For example, 2.0 becomes about 1.414 on each axis, and
                // sqrt(1.414² + 1.414²) gives 2.0 again. Vertical accuracy is passed through
                // unchanged, and a missing accuracy becomes 0.
                horizontalAccuracy = Math.Sqrt((horizontalAccuracy * horizontalAccuracy) / 2.0);
            }

			// OK - add construction
			ManualPointConstruction construction = new ManualPointConstruction(
                gisCoordinate.Latitude, horizontalAccuracy, 
                gisCoordinate.Longitude, horizontalAccuracy, 
                gisCoordinate.Height, verticalAccuracy);

			construction.Recalculate();

			// Replace top-level Constructions
			_topConstructions.Clear();
			_topConstructions.Add(construction);

			// Make sure geometry is recalculated
			RecalculateGeometry();
			FireChangedEvent(false);
		}

		/// <summary>
		/// If there is a top-level construction, and it happens to be a 
		/// manual entry construction, replace it with a different one.
		/// If the top-level construction doesn't exist, or it is not a
		/// manual entry construction, throw an exception
		/// </summary>
		public void ReplaceLastGISCoordinate(Wgs84Position gisCoordinate)
		{
            // Not supported for POINT geometry
            if (_geometryType == GeometryType.Point)
            {
                throw new Exception("Cannot replace GIS coordinates in a point geometry");
            }

			if ( _rebuildBuffer.Count > 0 )
			{
                throw new Exception("Cannot replace GIS coordinates while collecting some other geometry part");
			}

			int count = _topConstructions.Count;
            Construction construction = count == 0 ? null : _topConstructions[count - 1];

            // Only a ManualPointConstruction at the very end can be replaced. Tracks, offsets and
            // earlier manual points cannot.
            if ((count == 0) || !(construction is ManualPointConstruction))
            {
                throw new Exception("No ManualPointConstruction to replace");
            }

			// OK - remove top-level construction
			_topConstructions.RemoveAt(count - 1);
			
			// Add new construction
			ManualPointConstruction newConstruction = new ManualPointConstruction(
                                                     gisCoordinate.Latitude, 0, 
                                                     gisCoordinate.Longitude, 0, 
                                                     gisCoordinate.Height, 0);

			newConstruction.Recalculate();

			_topConstructions.Add(newConstruction);
			
			// Make sure geometry is recalculated
			RecalculateGeometry();
			FireChangedEvent(false);
		}

#endregion ~ Public Methods

	}
}
