using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	//! \brief Contains status information about the satellite receiver, including information about acquiring or
	//! tracking the signal.
	//! \nosubgrouping
	//! \ingroup ReceivedDataClasses
	public class RTCStatusOmniSTAR : RTCReceivedDataBase,
		IRTCStatusOmniSTAR
	{
		//! \brief Specifies the OmniSTAR service (see enumeration OmniSTARServiceType).
		//!
		//! \sa OmniSTARServiceType
		public OmniSTARServiceType Service
		{
			get;
			set;
		}

		//! \brief Specifies the OmniSTAR status (see enumeration OmniSTARStatusType).
		//!
		//! \sa OmniSTARStatusType
		public OmniSTARStatusType Status
		{
			get;
			set;
		}

		//! \brief SVID identifying the current OmniSTAR geostationary satellite.
		public byte SVID
		{
			get;
			set;
		}

		//! \brief Frequency in Hz.
		public uint FrequencyHz
		{
			get;
			set;
		}

		//! \brief Data rate.
		public ushort DataRate
		{
			get;
			set;
		}

		//! \brief Block error rate.
		public int ErrorRate
		{
			get;
			set;
		}

		//! \brief Block Signal to Noise Ratio.
		public double SNR
		{
			get;
			set;
		}

		///	\brief	Initializes a new instance of RTCStatusOmniSTAR.
		///
		///	This is the default constructor
		public RTCStatusOmniSTAR()
			: base ( RTCReceivedDataID.OmniSTARStatus )
		{
			// Off and None mark a receiver that has not reported, and ErrorRate uses -1 because
			// zero is a real error rate.
			this.Service      = OmniSTARServiceType.Off;
			this.Status  	  = OmniSTARStatusType.None;
			this.SVID         = 0;
			this.FrequencyHz  = 0;
			this.DataRate     = 0;
			this.ErrorRate    = -1;
			this.SNR          = 0.0;
		}

		//!	\brief Clones data.
		//!
		//!	\return	A new clone of RTCStatusOmniSTAR.
		public override object Clone()
		{
			// Clone goes through the private copy constructor, which copies all seven fields.
			return new RTCStatusOmniSTAR (this);
		}

		//!	\brief Initializes a new instance of RTCStatusOmniSTAR with values from another instance.
		//!
		//!	This is the copy constructor.
		//!
		//!	\param	other	A valid specification of RTCStatusOmniSTAR.
		//!
		//!	\exception	ArgumentNullException	other is null.
		private RTCStatusOmniSTAR (RTCStatusOmniSTAR other)
			: base ((RTCReceivedDataBase)other)
		{
			if (other == null)
			{
				throw new ArgumentNullException ("other");
			}

			// The assignment order does not matter, since each property is a plain auto-property
			// with no side effects.
			this.Status      = other.Status;
			this.Service     = other.Service;
			this.SVID        = other.SVID;
			this.FrequencyHz = other.FrequencyHz;
			this.DataRate    = other.DataRate;
			this.ErrorRate   = other.ErrorRate;
			this.SNR         = other.SNR;
		}
	}
}
