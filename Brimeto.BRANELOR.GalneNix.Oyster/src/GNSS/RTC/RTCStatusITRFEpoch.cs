using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	//! \brief Contains custom proprietary information used for ITRF transformation to the NAD 83 datum.
	//! This information is derived from an RTX subscription.
	//! \nosubgrouping
	//! \ingroup ReceivedDataClasses
	public class RTCStatusITRFEpoch : RTCReceivedDataBase,
		IRTCStatusITRFEpoch, IEquatable<IRTCStatusITRFEpoch>
	{
		//! \brief This value controls ITRF transformation to the NAD 83 datum.
		public long FrameFlag
		{
			get;
			set;
		}

		//! \brief This value controls ITRF transformation to the NAD 83 datum.
		public long Epoch
		{
			get;
			set;
		}

		//! \brief This value controls ITRF transformation to the NAD 83 datum.
		public long TectonicPlate
		{
			get;
			set;
		}

		//! \brief The velocity in the X axis (mm) per year. This value controls ITRF transformation to the NAD 83 datum.
		public double VelocityX
		{
			get;
			set;
		}

		//! \brief The velocity in the Y axis (mm) per year. This value controls ITRF transformation to the NAD 83 datum.
		public double VelocityY
		{
			get;
			set;
		}

		//! \brief The velocity in the Z axis (mm) per year. This value controls ITRF transformation to the NAD 83 datum.
		public double VelocityZ
		{
			get;
			set;
		}

		///	\brief	Initializes a new instance of RTCStatusITRFEpoch.
		///
		///	This is the default constructor
		public RTCStatusITRFEpoch()
			: base(RTCReceivedDataID.ITRFEpoch)
		{
			// All values start at zero, so a fresh instance equals any other fresh instance under
			// Equals.
			this.FrameFlag      = 0;
			this.Epoch          = 0;
			this.TectonicPlate  = 0;
			this.VelocityX      = 0.0;
			this.VelocityY      = 0.0;
			this.VelocityZ      = 0.0;
		}
		
		/// <summary>
		/// Equality compares only the six transform values and ignores the ID and the publishing
		/// state from the base classes.
		/// </summary>
		public bool Equals(IRTCStatusITRFEpoch other) 
		{
			// A null argument is never equal, so Equals does not throw on null.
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
			return FrameFlag == other.FrameFlag &&
				   Epoch == other.Epoch &&
				   TectonicPlate == other.TectonicPlate &&
				   VelocityX == other.VelocityX &&
				   VelocityY == other.VelocityY &&
				   VelocityZ == other.VelocityZ;
		}

		//!	\brief Clones data.
		//!
		//!	\return	A new clone of RTCStatusITRFEpochReceivedData.
		public override object Clone ()
		{
			// Every field is a value type, so the clone is fully independent of the source.
			return new RTCStatusITRFEpoch (this);
		}

		//!	\brief Initializes a new instance of RTCStatusITRFEpochReceivedData with values from another instance.
		//!
		//!	This is the copy constructor.
		//!
		//!	\param	other	A valid specification of RTCStatusITRFEpochReceivedData.
		//!
		//!	\exception	ArgumentNullException	other is null.
		private RTCStatusITRFEpoch (RTCStatusITRFEpoch other)
			: base ((RTCReceivedDataBase)other)
		{
			if (other == null)
			{
				throw new ArgumentNullException ("other");
			}

			this.FrameFlag          = other.FrameFlag;
			this.Epoch              = other.Epoch;
			this.TectonicPlate      = other.TectonicPlate;
			this.VelocityX          = other.VelocityX;
			this.VelocityY          = other.VelocityY;
			this.VelocityZ          = other.VelocityZ;
		}
	}
}
