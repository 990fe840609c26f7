using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	//!	\brief Contains the status information about the RTC.
	//!
	//!	\nosubgrouping
	//!	\ingroup ReceivedDataClasses
	public class RTCStatus : RTCReceivedDataBase,
		IRTCStatus
	{
		//! \brief Current RTC age value in seconds.
		public int RTCAge
		{
			get;
			set;
		}

		//! \brief Station ID of the current RST station being tracked.
		public int StationID
		{
			get;
			set;
		}

		///	\brief	Initializes a new instance of RTCStatus.
		///
		///	This is the default constructor
		public RTCStatus()
			: base (RTCReceivedDataID.RTCStatus)
		{
			// The value -1 marks an age and station that have not been reported yet, since zero is
			// a real age and a possible station number.
			this.RTCAge		= -1;
			this.StationID	= -1;
		}

		//!	\brief Clones data.
		//!
		//!	\return	A new clone of RTCStatus.
		public override object Clone()
		{
			// Clone goes through the private copy constructor so the base fields and the ID are
			// copied together with the two values.
			return new RTCStatus (this);
		}

		//!	\brief Initializes a new instance of RTCStatus with values from another instance.
		//!
		//!	This is the copy constructor.
		//!
		//!	\param	other	A valid specification of RTCStatus.
		//!
		//!	\exception	ArgumentNullException	other is null.
		private RTCStatus (RTCStatus other)
			: base ((RTCReceivedDataBase)other)
		{
			if (other == null)
			{
				throw new ArgumentNullException ("other");
			}

			// Both fields are value types, so the clone shares nothing with the source.
			this.RTCAge    = other.RTCAge;
			this.StationID = other.StationID;
		}
	}
}
