using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	//!	\brief Contains status information about the internet connection.
	//!
	//!	\nosubgrouping
	//!	\ingroup ReceivedDataClasses
	public class RTCStatusInternet : RTCReceivedDataBase,
		IRTCStatusInternet
	{
		//! \brief Specifies the server type(see enumeration InternetServerType).
		//!
		//! \sa InternetServerType
		public InternetServerType ServerType
		{
			get;
			set;
		}

		//! \brief Indicates whether the receiver is connected to an RTX server, 'false' disconnected.
		public bool IsConnected
		{
			get;
			set;
		}

		//! \brief Specifes possibe errors connecting to the RTX server.
		//!
		//! \sa InternetConnectionError
		public InternetConnectionError ConnectionError
		{
			get;
			set;
		}

		//! \brief The total bytes received since last connected to an RTX server.
		public long BytesReceived
		{
			get;
			set;
		}

		//! \brief The total time, in seconds, connected to the server.
		public long TimeConnected
		{
			get;
			set;
		}

		///	\brief	Initializes a new instance of RTCStatusInternetReceviedData.
		///
		///	This is the default constructor
		public RTCStatusInternet()
			: base ( RTCReceivedDataID.ExternalStatus )
		{
			// ConnectionError is not set here and keeps the enum's default of zero.
			this.ServerType      = InternetServerType.None;
			this.IsConnected     = false;
			this.BytesReceived   = 0;
			// The byte and time counters start at zero, meaning nothing has been received and no
			// time has been spent connected yet.
			this.TimeConnected   = 0;
		}

		//!	\brief Clones data.
		//!
		//!	\return	A new clone of RTCStatusInternetReceivedData.
		public override object Clone()
		{
			// The copy constructor is private, so Clone is the only way to duplicate this message
			// from outside.
			return new RTCStatusInternet (this);
		}

		//! \brief Provides the string representation of this object.
		//!
		//! \return the string representation of this object.
		public override string ToString ()
		{
			// The invariant culture keeps the output the same whatever the device's locale is.
			return string.Format (System.Globalization.CultureInfo.InvariantCulture, 
			                      "[ ServerType: {0}, IsConnected: {1}, ConnectionError: {2}, BytesReceived: {3}, Time Connected (seconds): {4} ]",
			                      ServerType, IsConnected, ConnectionError, BytesReceived, TimeConnected);
		}

		//!	\brief Initializes a new instance of RTCStatusInternetReceivedData with values from another instance.
		//!
		//!	This is the copy constructor.
		//!
		//!	\param	other	A valid specification of RTCStatusInternetReceivedData.
		//!
		//!	\exception	ArgumentNullException	other is null.
		private RTCStatusInternet (RTCStatusInternet other)
			: base ((RTCReceivedDataBase)other)
		{
			if (other == null)
			{
				throw new ArgumentNullException ("other");
			}

			// Unlike the default constructor, the copy includes ConnectionError, so a clone keeps
			// the last reported error.
			this.ServerType      = other.ServerType;
			this.IsConnected     = other.IsConnected;
			this.ConnectionError = other.ConnectionError;
			this.BytesReceived   = other.BytesReceived;
			this.TimeConnected   = other.TimeConnected;
		}
	}
}
