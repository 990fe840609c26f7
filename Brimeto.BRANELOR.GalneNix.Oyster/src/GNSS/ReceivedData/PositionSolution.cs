namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
	using System;
	using System.Globalization;
	using System.Text;

	using Brimeto.BRANELOR.GalneNix.CoralReef;
	using Brimeto.BRANELOR.GalneNix.Oyster.Core;

	/// <summary>
	/// Represents a Position3D with additional information meant to describe
	/// the accuracy of the Position3D.
	/// </summary>
	public sealed class PositionSolution : GNSSReceivedDataBase, IPositionSolution
	{
		private Axis3D qaqcInfo;

		/// <summary>
		/// PVT (Position, Velocity, Time) constructor
		/// </summary>
		public PositionSolution()
			: base(GNSSReceivedDataID.PositionSolution)
		{
		}

		/// <summary>
		/// Gets or sets the week time entry.
		/// </summary>
		public GPSDateTime WeekTime { get; set; }

		/// <summary>
		/// Gets or sets the solution type and mode to be augmented with position information.
		/// </summary>
		public PositionSolutionModeType SolutionMode { get; set; }

		/// <summary>
		/// Gets or sets the current position.
		/// </summary>
		public Position3D Position { get; set; }

		/// <summary>
		/// Gets or sets the 2D velocity.
		/// </summary>
		public Axis2D Velocity2D { get; set; }

		/// <summary>
		/// Gets or sets the 3D velocity.
		/// </summary>
		public Axis3D Velocity3D { get; set; }

        /// <summary>
		/// Gets or sets the heading derived from the velocity.
		/// </summary>
		public Heading Heading { get; set; }

		/// <summary>
		/// Gets the CEA QA/QC info.
		/// </summary>
		/// <remarks>
		/// CEA = Circular Error Accuracy, CEP = Circular Error Position
		/// </remarks>
		public Axis2D CEA { get; private set; }

		/// <summary>
		/// Gets or sets the DOP (Dilution of Precision) information.
		/// </summary>
		public DOPInfo DOPInfo { get; set; }

		/// <summary>
		/// Gets or sets the 3D QA/QC info.
		/// </summary>
		public Axis3D QAQCInfo
		{
			// There is no null check on reading; this stays null until a non-null value is
			// assigned.
			get
			{
				return this.qaqcInfo;
			}

			// North corresponds to X, East to Y, Up to Z
			// 68% radius of error accuracy is set to 1.04 * the horizontal sum divided by 3D fix
			set
			{
				// A null assignment is ignored, leaving the previous value and CEA unchanged.
				if (value != null)
				{
					this.qaqcInfo = value;
					// CEA is derived here and can only be set this way or by copying, so it
					// follows the latest QA/QC value.
					this.CEA = CEARules.Apply(this, GNSSAlgorithms.CalculateCEA(this.qaqcInfo));
				}
			}
		}

		/// <summary>
		/// Gets or sets the clock details.
		/// </summary>
		public Clock Clock { get; set; }

		/// <summary>
		/// Gets or sets the details of augmented data which impacted this Position3D.
		/// </summary>
		public Augmentation Augmentation { get; set; }

		/// <summary>
		/// Gets or sets the satellites used in the calculation.
		/// </summary>
		public SVID[] Satellites { get; set; }

		/// <summary>
		/// Create a string in NMEA Version 3.0 format 
		/// ( "$GPGGA,hhmmss.ss,llll.ll,a,yyyyy.yy,a,x,xx,x.x,x.x,M,x.x,M,x.x,xxxx*hh" ).
		/// </summary>
		/// <param name="positionSolution">Position, velocity, time (PVT) information</param>
		/// <returns>NMEA Version 3.0 GPGGA string</returns>
		public static string ToNMEA(IPositionSolution positionSolution)
		{
			// Only the solution modes listed here produce a sentence; all others return null.
			if (positionSolution.SolutionMode != PositionSolutionModeType.Old
				&& positionSolution.SolutionMode != PositionSolutionModeType.LatLon
				&& positionSolution.SolutionMode != PositionSolutionModeType.LatLonAlt)
			{
				return null;
			}

			// Radians are converted to degrees; the sign is dropped here and carried by the N/S
			// and E/W letters.
			double latitude = Math.Abs(positionSolution.Position.Latitude * (180.0 / Math.PI));
			double longitude = Math.Abs(positionSolution.Position.Longitude * (180.0 / Math.PI));
			int latitudeWhole = (int)System.Math.Floor(latitude);
			int longitudeWhole = (int)System.Math.Floor(longitude);
			// For example 37.5 degrees becomes whole part 37 and 30 minutes, written as "3730".
			double latitudeDecimal = (latitude - latitudeWhole) * 60d;
			double longitudeDecimal = (longitude - longitudeWhole) * 60d;
			string latitudeString = positionSolution.Position.Latitude < 0 ? "S" : "N";
			string longitudeString = positionSolution.Position.Longitude < 0 ? "W" : "E";

			string latitudeNMEA = string.Format(CultureInfo.InvariantCulture, "{0:00}{1:00.#####},{2}", latitudeWhole, latitudeDecimal, latitudeString);
			string longitudeNMEA = string.Format(CultureInfo.InvariantCulture, "{0:000}{1:00.#####},{2}", longitudeWhole, longitudeDecimal, longitudeString);

			// The default quality is 1; the cases below raise it to 2, 4 or 5 by augmentation.
			string nmeaGPGGA = "1"; // fix quality indicator value; 0 invalid, 1 GPS fix, 2 DGPS fix, etc...

			if (null != positionSolution.Augmentation)
			{
				switch (positionSolution.Augmentation.Solution)
				{
					case Augmentation.SolutionType.Uncorrected:
						{
							nmeaGPGGA = "1";
							break;
						}
					case Augmentation.SolutionType.CodeCorrected:
						{
							nmeaGPGGA = "2";
							break;
						}
					case Augmentation.SolutionType.CarrierFixed:
						{
							switch (positionSolution.Augmentation.Engine)
							{
								case Augmentation.EngineType.None:
								case Augmentation.EngineType.SBAS:
								case Augmentation.EngineType.OmniSTAR:
									{
										break;
									}
								case Augmentation.EngineType.RTK:
                                case Augmentation.EngineType.WARTK:
									{
										nmeaGPGGA = "4"; // Fixed RTK
										break;
									}
								case Augmentation.EngineType.RTX:
									{
										nmeaGPGGA = "2"; // Differential
										break;
									}
								default:
									{
										nmeaGPGGA = "2"; // Differential
										break;
									}
							}
							break;
						}
					// Inside this case Solution is always CarrierFloat, so the quality here is
					// always 5.
					case Augmentation.SolutionType.CarrierFloat:
						{
							switch (positionSolution.Augmentation.Engine)
							{
								case Augmentation.EngineType.None:
								case Augmentation.EngineType.SBAS:
								case Augmentation.EngineType.OmniSTAR:
									{
										break;
									}
								case Augmentation.EngineType.RTX:
								case Augmentation.EngineType.RTK:
								case Augmentation.EngineType.WARTK:
									{
										if (positionSolution.Augmentation.Solution == Augmentation.SolutionType.CarrierFixed)
										{
											nmeaGPGGA = "4";
										}
										else
										{
											nmeaGPGGA = "5"; // Float RTK
										}
										break;
									}
								default:
									{
										nmeaGPGGA = "2"; // Differential
										break;
									}
							}
							break;
						}
				}
			}

			// HDOP, Satellites and WeekTime are read without null checks, so each must be set
			// before calling.
			string hdop = string.Format(CultureInfo.InvariantCulture, "{0:F01}", positionSolution.DOPInfo.HDOP);
			string altitude = string.Format(CultureInfo.InvariantCulture, "{0:F03}", positionSolution.Position.Altitude);

			// Only whole seconds are written; the fractional part is always ".0".
			nmeaGPGGA = "GPGGA," // Global positioning system fix data
				+ positionSolution.WeekTime.ToUTC().ToString("HHmmss") + ".0,"
				+ latitudeNMEA + ","
				+ longitudeNMEA + ","
				+ nmeaGPGGA + ","
				+ positionSolution.Satellites.Length + ","
				+ hdop + ","
				+ altitude + ",M,"
				+ "0,M,,"; // seconds since last DGPS update and DGPS station ID number can't currently be filled out correctly

			// The XOR checksum covers the text between '$' and '*', which is why '$' is added
			// after the checksum is computed; the sentence ends with CR LF.
			nmeaGPGGA = "$" + nmeaGPGGA + string.Format(CultureInfo.InvariantCulture, "*{0:X02}\r\n", Checksums.SimpleXORByte(Encoding.ASCII.GetBytes(nmeaGPGGA)));

			return nmeaGPGGA;
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			// The copy is deep: each non-null member is rebuilt through its own copy constructor.
			return new PositionSolution(this);
		}

		/// <summary>
		/// Initializes a new instance of the PositionSolution class.
		/// </summary>
		/// <param name="other">Copy parent instance.</param>
		/// <exception cref="T:System.ArgumentNullException">PositionSolution parameter is null</exception>
		private PositionSolution(PositionSolution other)
			: base(other)
		{
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}

			if (null != other.WeekTime)
			{
				this.WeekTime = new GPSDateTime(other.WeekTime);
			}

			this.SolutionMode = other.SolutionMode;

			if (null != other.Position)
			{
				this.Position = new Position3D(other.Position);
			}

			if (null != other.Velocity2D)
			{
				this.Velocity2D = new Axis2D(other.Velocity2D);
			}

			if (null != other.Velocity3D)
			{
				this.Velocity3D = new Axis3D(other.Velocity3D);
			}

			if (null != other.Heading)
			{
				this.Heading = new Heading(other.Heading);
			}

			// CEA is copied directly and then calculated again when QAQCInfo is assigned below.
			if (null != other.CEA)
			{
				this.CEA = new Axis2D(other.CEA);
			}

			if (null != other.DOPInfo)
			{
				this.DOPInfo = new DOPInfo(other.DOPInfo);
			}

			if (null != other.QAQCInfo)
			{
				this.QAQCInfo = new Axis3D(other.QAQCInfo);
			}

			if (null != other.Clock)
			{
				this.Clock = new Clock(other.Clock);
			}

			if (null != other.Augmentation)
			{
				this.Augmentation = new Augmentation(other.Augmentation);
			}

			// The array is copied, so changes to the copy's array do not reach the original.
			this.Satellites = null;

			if (null != other.Satellites)
			{
				this.Satellites = new SVID[other.Satellites.Length];
				other.Satellites.CopyTo(this.Satellites, 0);
			}
		}
	}
}
