using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	//! \brief Contains information about possible errors received from the RTK Radio..
	//! \nosubgrouping
	//! \ingroup ReceivedDataClasses
	public class RTKRadioErrorInfo : RTCReceivedDataBase,
		IRTKRadioErrorInfo
	{
		//! \brief Specifies the RTK radio error \ info status code.
		//!
		//! \sa RTKRadioErrorStatusType
		public RTKRadioErrorStatusType ErrorStatus
		{
			get;
			set;
		}

		//! \brief Specifies the RTK radio additional error information codes.
		//!
		//! \sa RTKRadioAdditionalErrorInfoType
		public RTKRadioAdditionalErrorInfoType AdditionalErrorInfo
		{
			get;
			set;
		}

		//! \brief Indicates whether it is a bad initialization.
		public bool BadInit
		{
			get;
			set;
		}

		//! \brief The setting of the current initialization counter.
		public int CurrentInitCount
		{
			get;
			set;
		}

		///	\brief	Initializes a new instance of RTKRadioErrorInfo.
		///
		///	This is the default constructor
		public RTKRadioErrorInfo ()
			: base (RTCReceivedDataID.RTKRadioErrorInfo)
		{
			// The defaults report no error and use -1 for the init count because zero is a valid
			// count.
			this.ErrorStatus        = RTKRadioErrorStatusType.RTKRadioErrorStatusType_NoError;
			this.AdditionalErrorInfo = RTKRadioAdditionalErrorInfoType.RTKRadioAdditionalErrorInfoType_NotInitialised;
			this.BadInit = false;
			this.CurrentInitCount = -1;
		}

		//!	\brief Clones data.
		//!
		//!	\return	A new clone of RTKRadioErrorInfo.
		public override object Clone()
		{
			// Clone copies all four value fields through the private copy constructor.
			return new RTKRadioErrorInfo (this);
		}

		//!	\brief Initializes a new instance of RTKRadioErrorInfo with values from another instance.
		//!
		//!	This is the copy constructor.
		//!
		//!	\param	other	A valid specification of RTKRadioErrorInfo.
		//!
		//!	\exception	ArgumentNullException	other is null.
		private RTKRadioErrorInfo (RTKRadioErrorInfo other)
			: base ((RTCReceivedDataBase)other)
		{
			if (other == null)
			{
				throw new ArgumentNullException ("other");
			}

			this.ErrorStatus        = other.ErrorStatus;
			this.AdditionalErrorInfo = other.AdditionalErrorInfo;
			this.BadInit = other.BadInit;
			this.CurrentInitCount = other.CurrentInitCount;
		}
	}
}
