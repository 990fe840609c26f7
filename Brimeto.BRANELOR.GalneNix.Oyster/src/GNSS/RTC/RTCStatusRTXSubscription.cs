using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	//! \brief Contains the RTX Subscription information.
	//!
	//! \nosubgrouping
	//! \ingroup ReceivedDataClasses
	public class RTCStatusRTXSubscription : RTCReceivedDataBase,
		IRTCStatusRTXSubscription, IEquatable<IRTCStatusRTXSubscription>
	{
		//! \brief Specifies the RTX service type.
		public RTXType Type
		{
			get;
			set;
		}

		//! \brief Indicates the event date for the subscription of type evtstart.
		public DateTime? StartDate
		{
			get;
			set;
		}

		//! \brief Indicates the end date of the subscription.
		public DateTime? EndDate
		{
			get;
			set;
		}

		///	\brief	Initializes a new instance of RTCStatusRTXSubscriptionReceivedData.
		///
		///	This is the default constructor.
		public RTCStatusRTXSubscription () : base(RTCReceivedDataID.RTXSubscription)
		{
			// Null dates mean the date has not been reported, which is not the same as a default
			// DateTime.
			Type = RTXType.None;
			StartDate = null;
			EndDate = null;
		}
		
		/// <summary>
		/// Equality compares only Type and the two dates, ignoring the ID and the base state.
		/// </summary>
		public bool Equals(IRTCStatusRTXSubscription other) 
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}
			
			//Check whether the comparee and comparer are pointing to the same object.
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			
			//Check whether the products' properties are equal.
			return Type == other.Type &&
				   StartDate == other.StartDate &&
				   EndDate == other.EndDate;
		}

		//! \brief Clones data.
		//!
		//! \return	A new clone of RTCStatusRTXSubscriptionReceivedData.
		public override object Clone ()
		{
			// The DateTime? values are copied by value, so the clone is independent.
			return new RTCStatusRTXSubscription (this);
		}

		//!	\brief Initializes a new instance of RTCStatusRTXSubscriptionReceivedData with values from another instance.
		//!
		//!	This is the copy constructor.
		//!
		//!	\param	other	A valid specification of RTCStatusRTXSubscriptionReceivedData.
		//!
		//!	\exception	ArgumentNullException	other is null.
		private RTCStatusRTXSubscription (RTCStatusRTXSubscription other)
			: base ( (RTCReceivedDataBase)other )
		{
			if (other == null)
			{
				throw new ArgumentNullException ("other");
			}

			this.Type      = other.Type;
			this.StartDate = other.StartDate;
			this.EndDate   = other.EndDate;
		}
	}
}
