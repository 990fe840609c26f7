using System;
using System.Diagnostics.CodeAnalysis;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	//! \brief Contains status information about the RTK device.
	//! \nosubgrouping
	//! \ingroup ReceivedDataClasses
	public class RTCStatusRTKRadio : RTCReceivedDataBase,
		IRTCStatusRTKRadio
	{
		//! \brief The current state of the RTK radio.
		//!
		//! \sa RTKRadioStateType
		public RTKRadioStateType RTKStatus
		{
			get;
			set;
		}

		//! \brief Specifies the reason corrections are not being received from the RTK source.
		//!
		//! \sa RTKRadioNoPositionReasonType
		public RTKRadioNoPositionReasonType NoPositonReason
		{
			get;
			set;
		}

		//! \brief Specifies the reason we cannot search for correction data from the RTK source.
		//!
		//! \sa RTKRadioCannotSearchReasonType
		public RTKRadioCannotSearchReasonType CannotSearchReason
		{
			get;
			set;
		}

		//! \brief The current search counter.
		public int SearchCounter
		{
			get;
			set;
		}

		//! \brief The current init counter.
		public int InitCounter
		{
			get;
			set;
		}

		//! \brief The state of the current init counter.
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "This is a standard .NET type.")]
		public int CurrentInitCount
		{
			get;
			set;
		}

		//! \brief The accuracy in meters of the current RTK solution.
		public double RMS
		{
			get;
			set;
		}

		///	\brief	Initializes a new instance of RTCStatusRTKRadioReceivedData.
		///
		///	This is the default constructor
		public RTCStatusRTKRadio()
			: base ( RTCReceivedDataID.RTKRadio )
		{
			// The defaults describe a disabled radio on a disabled channel; the counters use -1
			// for not yet reported, because zero is a valid count.
			this.RTKStatus          = RTKRadioStateType.RTKRadioStateType_Disabled;
			this.NoPositonReason    = RTKRadioNoPositionReasonType.RTKRadioNoPositionReasonType_ChannelDisabled;
			this.CannotSearchReason = RTKRadioCannotSearchReasonType.RTKRadioCannotSearchReasonType_Unknown;
			this.SearchCounter      = -1;
			this.InitCounter        = -1;
			this.CurrentInitCount   = -1;
			this.RMS                = 0.0;
		}

		//!	\brief Clones data.
		//!
		//!	\return	A new clone of RTCStatusRTKRadioReceivedData.
		public override object Clone()
		{
			// The copy constructor is private, so callers duplicate this message only through
			// Clone.
			return new RTCStatusRTKRadio (this);
		}

		//!	\brief Initializes a new instance of RTCStatusRTKRadioReceivedData with values from another instance.
		//!
		//!	This is the copy constructor.
		//!
		//!	\param	other	A valid specification of RTCStatusRTKRadioReceivedData.
		//!
		//!	\exception	ArgumentNullException	other is null.
		private RTCStatusRTKRadio (RTCStatusRTKRadio other)
			: base ((RTCReceivedDataBase)other)
		{
			if (other == null)
			{
				throw new ArgumentNullException ("other");
			}

			// Every field is a value or an enum, so the clone shares no state with the source.
			this.RTKStatus          = other.RTKStatus;
			this.NoPositonReason    = other.NoPositonReason;
			this.CannotSearchReason = other.CannotSearchReason;
			this.SearchCounter      = other.SearchCounter;
			this.InitCounter        = other.InitCounter;
			this.CurrentInitCount   = other.CurrentInitCount;
			this.RMS                = other.RMS;
		}
	}
}
