namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Represents the tracking state of the receiver.
	/// </summary>
	public sealed class TrackingState : GNSSReceivedDataBase, ITrackingState
	{
		/// <summary>
		/// Shared instance containing no data.
		/// </summary>
		public static readonly TrackingState Empty = new TrackingState();

		/// <summary>
		/// Keyed by satellite ID, so each satellite has at most one entry.
		/// </summary>
		private Dictionary<SVID, SatelliteDetails> satelliteDetails = null;

		/// <summary>
		/// Gets the number of satellites.
		/// </summary>
		public int Count
		{
			get
			{
				// The dictionary is created in every constructor, so this is never null.
				return this.satelliteDetails.Count;
			}
		}

		/// <summary>
		/// Initializes a new instance of the TrackingState class.
		/// </summary>
		public TrackingState()
			: base(GNSSReceivedDataID.TrackingState)
		{
			this.satelliteDetails = new Dictionary<SVID, SatelliteDetails>();
		}

		/// <summary>
		/// Sets the details of the specified satellite.
		/// </summary>
		/// <param name="svDetails">Satellite details.</param>
		public void SetDetails(SatelliteDetails svDetails)
		{
			// Invalid details also throw ArgumentNullException here, so the ArgumentException
			// below is never reached.
			if (svDetails == null || svDetails.IsValid == false)
			{
				throw new ArgumentNullException("svDetails");
			}

			if (svDetails.IsValid == false)
			{
				throw new ArgumentException("svDetails");
			}

			// The indexer replaces an existing entry for the same ID instead of throwing.
			this.satelliteDetails[svDetails.ID] = svDetails;
		}

		/// <summary>
		/// Checks for the existence of a satellite identifier.
		/// </summary>
		/// <param name="svID">Satellite identifier.</param>
		/// <returns>true if exists, false otherwise</returns>
		public bool ContainsKey(SVID svID)
		{
			if (this.satelliteDetails == null)
			{
				return false;
			}

			return this.satelliteDetails.ContainsKey(svID);
		}

		/// <summary>
		/// Gets the details for a specified satellite.
		/// </summary>
		/// <param name="svID">Satellite identifier.</param>
		/// <returns>Details, null otherwise</returns>
		public SatelliteDetails GetDetails(SVID svID)
		{
			// This is always false because the dictionary is created in the constructor.
			if (this.satelliteDetails == null)
			{
				throw new ArgumentNullException("svID");
			}

			// An unknown ID returns null.
			return this.satelliteDetails.TryGetValue(svID, out var details) ? details : null;
		}

		/// <summary>
		/// IEnumerable.
		/// </summary>
		/// <returns>IEnumerator</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (SatelliteDetails svDetails in this.satelliteDetails.Values)
			{
				yield return svDetails;
			}
		}

		/// <summary>
		/// IEnumerator.
		/// </summary>
		/// <returns>IEnumerator</returns>
		public IEnumerator<SatelliteDetails> GetEnumerator()
		{
			foreach (SatelliteDetails svDetails in this.satelliteDetails.Values)
			{
				yield return svDetails;
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			return new TrackingState(this);
		}

		/// <summary>
		/// Initializes a new instance of the TrackingState class.
		/// </summary>
		/// <param name="other">Copy parent instance.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// TrackingState parameter is null
		/// TrackingState parameter is satellite details entry is null
		/// </exception>
		private TrackingState(TrackingState other)
			: base(other)
		{
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}

			if (other.satelliteDetails == null)
			{
				throw new ArgumentNullException("other");
			}

			// The dictionary is new, but the SatelliteDetails objects in it are shared with the
			// original.
			this.satelliteDetails = new Dictionary<SVID, SatelliteDetails>(other.satelliteDetails);
		}
	}
}
