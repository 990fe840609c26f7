using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	//! \brief Contains data about the SBAS or SBAS emulator connected to GPS.S.
	//! \nosubgrouping
	//! \ingroup ReceivedDataClasses
	public class RTCStatusSBAS : RTCReceivedDataBase,
		IRTCStatusSBAS
	{
		//! \brief Provides data satellite-based augmentation system (SBAS) signal data received by the RTC.
		//!
		//! \sa SatelliteDetails
		public ReadOnlyCollection<SatelliteDetails> Satellites
		{
			get { return _satellites; }
		}

		//! \brief Backing field providing returned data.
		//!
		//! \sa Satellites
		private readonly ReadOnlyCollection<SatelliteDetails> _satellites;

		///	\brief	Initializes a new instance of RTCStatusSBASReceivedData.
		///
		///	This is the default constructor
		public RTCStatusSBAS (SatelliteDetails[] svDetails)
			: base (RTCReceivedDataID.SBASStatus)
		{
			// A null array leaves Satellites null rather than empty, so callers must check for
			// null before reading it.
			if (svDetails != null)
			{
				// ReadOnlyCollection wraps the caller's array without copying it, so later writes
				// to svDetails show through Satellites.
				this._satellites = new ReadOnlyCollection<SatelliteDetails>(svDetails);
			}
		}

		//!	\brief Clones data.
		//!
		//!	\return	A new clone of RTCStatusSBASReceivedData.
		public override object Clone()
		{
			// Clone copies the list into a new array, so the clone does not share the caller's
			// original array.
			return new RTCStatusSBAS (this);
		}

		//!	\brief Initializes a new instance of RTCStatusSBASReceivedData with values from another instance.
		//!
		//!	This is the copy constructor.
		//!
		//!	\param	other	A valid specification of RTCStatusSBASReceivedData.
		//!
		//!	\exception	ArgumentNullException	other is null.
		private RTCStatusSBAS (RTCStatusSBAS other)
			: base ((RTCReceivedDataBase)other)
		{
			if (other == null)
			{
				throw new ArgumentNullException ("other");
			}

			// Null is kept as null, so a clone keeps the same no-data state as its source.
			if (other.Satellites == null)
			{
				this._satellites = null;
			}
			else if (other.Satellites.Count == 0)
			{
				// An empty source gives a new empty collection, not null, so Count stays zero in
				// the clone.
				this._satellites = new ReadOnlyCollection<SatelliteDetails>(new List<SatelliteDetails>().ToArray());
			}
			else
			{
				// The array is copied element by element, so it is a shallow copy and the
				// SatelliteDetails items themselves are shared.
				SatelliteDetails[] temp = new SatelliteDetails[other.Satellites.Count];
				other.Satellites.CopyTo(temp, 0);

				this._satellites = new ReadOnlyCollection<SatelliteDetails>(temp);
			}
		}
	}
}
