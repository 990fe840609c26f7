using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	//! \brief Contains information pertaining to an available RTX frequency.
	//! \nosubgrouping
	//! \ingroup ReceivedDataClasses
	public class RTKRadioFrequency : RTCReceivedDataBase,
		IRTKRadioFrequency
	{
		//! \brief Indiciates the radio frequency ID.
		public int ChannelID
		{
			get;
			set;
		}

		//! \brief Indicates the radio frequency in khz.
		public double Frequency
		{
			get;
			set;
		}

		//! \brief Indicates wether this is the current frequency set.
		public bool IsSelected
		{
			get;
			set;
		}

		///	\brief	Initializes a new instance of RTKRadioFrequencyReceivedData.
		///
		///	This is the default constructor
		public RTKRadioFrequency()
			: base ( RTCReceivedDataID.RTKRadioFrequency )
		{
			// A ChannelID of -1 marks an entry with no real channel, since zero can be a valid
			// channel.
			this.ChannelID  = -1;
			this.Frequency  = 0.0;
			this.IsSelected = false;
		}

		//!	\brief Clones data.
		//!
		//!	\return	A new clone of RTKRadioFrequencyReceivedData.
		public override object Clone()
		{
			// All three fields are value types, so the clone is fully independent.
			return new RTKRadioFrequency (this);
		}

		//!	\brief Initializes a new instance of RTKRadioFrequencyReceivedData with values from another instance.
		//!
		//!	This is the copy constructor.
		//!
		//!	\param	other	A valid specification of RTKRadioFrequencyReceivedData.
		//!
		//!	\exception	ArgumentNullException	other is null.
		private RTKRadioFrequency (RTKRadioFrequency other)
			: base ((RTCReceivedDataBase)other)
		{
			if (other == null)
			{
				throw new ArgumentNullException ("other");
			}

			this.ChannelID  = other.ChannelID;
			this.Frequency  = other.Frequency;
			this.IsSelected = other.IsSelected;
		}
	}
}
