	using System;
	using System.Collections.Generic;
	using Brimeto.BRANELOR.GalneNix.CoralReef;
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
	using System.Collections.ObjectModel;

	namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData.ReceivedData
	{
		#region Enhanced Position Description

		//
		// 1  RecordPositionHeader	(Same as GSOF Record Type 0x44)
		// 1  RecordPosition		(Same as GSOF Record Type 0x45)
		// 1  RecordRTKSolutions	(Same as GSOF Record Type 0x46)
		// 1  RecordGLONASSInfo		(Same as GSOF Record Type 0x4E)
		// 4  RecordISCOInfo
		// 3  SVInfoBlock			(3 bytes for each GNSS tracked satellites)
		//

		#endregion
		/// <summary>
		/// [GSOF] Contains position information for rover and base GNSS receivers.
		/// </summary>
		public sealed class RawDataEnhancedPosition : RawDataReceivedDataBase
		{
			#region RecordPositionHeader Description

			//
			// 1 byte	SubBlock Type
			// 2 bytes	GPS Week Number, weeks
			// 4 bytes	GPS Time of Week, ms
			// 1 byte	Motion State
			// 1 byte	Tracked SV Count
			// 1 byte	Used SV Count (only used in RTK)
			// 1 byte	Bit Flags for RAIM
			// 1 byte	Bit Flags for GPS and GLONASS
			// 1 byte	Solution Mode
			// 1 byte	Augmentation Type
			// 1 byte	Position Processing Type
			//

			#endregion
			/// <summary>
			/// [GSOF] Contains all General Position information, TrackedSVCount, 
			/// Systems flags Solution, Mode and so on.
			/// </summary>
			public class PositionHeaderBlock
			{
				/// <summary>
				/// [GSOF] Gets or sets GPS week number, weeks.
				/// Setter is for internal use only.
				/// </summary>
				public short Week;

				/// <summary>
				/// [GSOF] GPS time of week, milliseconds.
				/// Setter is for internal use only.
				/// </summary>
				public int TimeOfWeek;
	
				/// <summary>
				/// [GSOF] Motion State (0=Stationary, 1=Moving).
				/// Setter is for internal use only.
				/// </summary>
				public byte MotionState;
	
				/// <summary>
				/// [GSOF] Tracked SV Count.
				/// Setter is for internal use only.
				/// </summary>
				public byte TrackedSVsCount;
	
				/// <summary>
				/// [GSOF] Used SV Count.
				/// Setter is for internal use only.
				/// </summary>
				public byte UsedSVCount;
	
				/// <summary>
				/// [GSOF] Bit Flags for RAIM.
				/// Setter is for internal use only.
				/// </summary>
				public byte RaimInfo;
	
				/// <summary>
				/// [GSOF] Systems Flags.
				/// Setter is for internal use only.
				/// </summary>
				public byte [] SystemsFlags;
	
				/// <summary>
				/// [GSOF] Solution Mode.
				/// Setter is for internal use only.
				/// </summary>
				public byte SolutionMode;
	
				/// <summary>
				/// [GSOF] Augmentation Type
				/// Setter is for internal use only.
				/// </summary>
				public byte AugmentationType;
	
				/// <summary>
				/// [GSOF] Position Processing Type.
				/// Setter is for internal use only.
				/// </summary>
				public byte ProcessingType;
	
				/// <summary>
				/// [GSOF] Each enum demonstrate an augmentation type.
				/// </summary>
				public enum AugmentationValues : byte
				{
					/// <summary>
					/// Augmentation type 'Autonomous'. No DGPS or OmniSTAR VBS services available.
					/// </summary>
					Autonomous = 0,
					/// <summary>
					/// Augmentation type 'Conventional DGPS'. DGPS corrections (e.g., RTCM, CMR) received.
					/// </summary>
					ConventionalDGPS,
					/// <summary>
					/// Augmentation type 'SBAS'. DGPS corrections are received from a SBAS geostationary satellite.
					/// </summary>
					SBAS,
					/// <summary>
					/// Augmentation type 'RTK Float'. RTK solution, but ambiguities are unfixed (float) solution.
					/// </summary>
					RTKFloat,
					/// <summary>
					/// Augmentation type 'RTK Fixed'. RTK solution, and ambiguities are fixed.
					/// </summary>
					RTKFixed,
					/// <summary>
					/// Augmentation type 'Wide Area RTK Float'. Same as RTK Float, but Wide Area corrections from a
					/// VRS-type solution are being used.
					/// </summary>
					WideAreaRTKFloat,
					/// <summary>
					/// Augmentation type 'Wide Area RTK Fixed'. Same as RTK Fixed, but Wide Area corrections from a
					/// VRS-type solution are being used.
					/// </summary>
					WideAreaRTKFixed,
					/// <summary>
					/// Augmentation type 'OmniSTAR'. OmniSTAR service available (including XP and HP).
					/// </summary>
					OmniSTAR,
					/// <summary>
					/// Augmentation type 'CDGPS'. Brimeto proprietary CDGPS Corrections.
					/// </summary>
					CDGPS,
					/// <summary>
					/// Augmentation type 'Autonomous KF'. No DGPS or OmniSTAR VBS services available and
					/// Kalman action is ON.
					/// </summary>
					Autonomous_KF,
					/// <summary>
					/// Augmentation type 'Conventional DGPS KF'. DGPS corrections (e.g., RTCM, CMR) received
					/// and Kalman action is ON.
					/// </summary>
					ConventionalDGPS_KF,
					/// <summary>
					/// Augmentation type 'SBAS KF'. DGPS corrections are received from a SBAS geostationary satellite
					/// and Kalman action is ON.
					/// </summary>
					SBAS_KF,
					/// <summary>
					/// Augmentation type 'CDGPS KF'. Brimeto proprietary CDGPS Corrections and Kalman action ON.
					/// </summary>
					CDGPS_KF,
					/// <summary>
					/// Augmentation type 'SBAS Plus KF'. Brimeto proprietary SBAS Corrections and Kalman action ON.
					/// </summary>
					SBASPlus_KF,
					/// <summary>
					/// Augmentation type 'SBASPlus CDGPS KF'. Brimeto proprietary SBAS and CDGPS Corrections both
					/// being applied to this solution and Kalman action ON.
					/// </summary>
					SBASPlus_CDGPS_KF,
					/// <summary>
					/// Augmentation type 'RTX Std'. Solution calculated using orbit and clock corrections.
					/// Broadcast by satellite.
					/// </summary>
					RTXStd = (byte)15,
					/// <summary>
					/// Augmentation type 'Terralite XPS Hybrid Coarse'. CDGPS solution using Orbit and clock corrections.
					/// Clock corrections are compressed.
					/// Broadcast by satellite.
					/// </summary>
					Terralite_XPS_Hybrid_Coarse = (byte)16,
					/// <summary>
					/// Augmentation type 'Terralite XPS Hybrid Fine'. Basic CDGPS Solution.
					/// Broadcast by satellite.
					/// </summary>
					Terralite_XPS_Hybrid_Fine,
					/// <summary>
					/// Augmentation type 'RTX Code'. Solution calculated using orbit and clock corrections.
					/// Code correctioins are also applied.
					/// Broadcast by satellite.
					/// </summary>
					RTXCode = (byte)26,
					/// <summary>
					/// Augmentation type 'RTX Fast'. Solution calculated using orbit and clock corrections.
					/// Fast convergence. Fast Service.
					/// Broadcast by entire network.
					/// </summary>
					RTXFast = (byte)27,
					/// <summary>
					/// Augmentation type 'RTX Lite'. Solution calculated using orbit and clock corrections transmitted over an IP link.
					/// Fast convergence.
					/// Broadcast over the Internet.
					/// </summary>
					RTXLite = (byte)29,
					/// <summary>
					/// Augmentation type 'RTX Lite L1'. Solution calculated using orbit and clock corrections transmitted over an IP link.
					/// No wide area lane ambiguity resolution.
					/// Broadcast over the Internet.
					/// </summary>
					RTXLiteL1
				}

				/// <summary>
				/// [GSOF] Each enum demonstrate a Position Processing type.
				/// </summary>
				public enum PositionProcessingValues : int
				{
					/// <summary>
					/// Position Processing type 'RTK Min Error'.
					/// RTK mode selected for Least Position Error.
					/// </summary>
					RTKMinError = 0, 
					/// <summary>
					/// Position Processing type 'RTK L1 Only'.
					/// RTK mode selected for Least Code Delay.
					/// </summary>
					RTKL1Only,
					/// <summary>
					/// Position Processing type 'RTK Narrow Lane'.
					/// RTK mode selected for Least Initialization Time.
					/// </summary>
					RTKNarrowLane,
					/// <summary>
					/// Position Processing type 'RTK Iono Free'.
					/// RTK mode selected for Most Reliable Integer Ambiguities.
					/// </summary>
					RTKIonoFree,
					/// <summary>
					/// Position Processing type 'RTK L2 Only'.
					/// RTK mode selected for Longest Range.
					/// </summary>
					RTKL2Only,
					/// <summary>
					/// Position Processing type 'RTK Wide Lane'.
					/// RTK mode selected for Most Reliable Handling of Cycle Slips.
					/// </summary>
					RTKWideLane,
					/// <summary>
					/// Position Processing type 'OmniSTAR VBS'.
					/// </summary>
					OmniSTAR_VBS = (int)AugmentationValues.Autonomous, 
					/// <summary>
					/// Position Processing type 'OmniSTAR AM'.
					/// </summary>
					OmniSTAR_AM = (int)AugmentationValues.ConventionalDGPS, 
					/// <summary>
					/// Position Processing type 'OmniSTAR HP'.
					/// </summary>
					OmniSTAR_HP = (int)AugmentationValues.SBAS, 
					/// <summary>
					/// Position Processing type 'OmniSTAR XP'.
					/// </summary>
					OmniSTAR_XP = (int)AugmentationValues.RTKFloat, 
					/// <summary>
					/// Position Processing type 'OmniSTAR HPXP'.
					/// </summary>
					OmniSTAR_HPXP = (int)AugmentationValues.RTKFixed, 
					/// <summary>
					/// Position Processing type 'OmniSTAR HPG2'.
					/// </summary>
					OmniSTAR_HPG2 = (int)AugmentationValues.WideAreaRTKFloat, 
					/// <summary>
					/// Position Processing type 'OmniSTAR G2'.
					/// </summary>
					OmniSTAR_G2 = (int)AugmentationValues.WideAreaRTKFixed, 
					/// <summary>
					/// Position Processing type 'OmniSTAR VBS Kalman'.
					/// </summary>
					OmniSTAR_VBS_Kalman = (int)AugmentationValues.OmniSTAR, 
				}

				/// <summary>
				/// [GSOF] Each enum demonstrate a System Flag type.
				/// </summary>
				[Flags()]
				public enum SystemsFlagValues : byte
				{
					/// <summary>
					/// System Flag type 'GPS'. Set if at least one GPS SV is tracked.
					/// </summary>
					GPS = 0x01, 
					/// <summary>
					/// System Flag type 'GLONASS'. Set if at least one GLONASS SV is tracked.
					/// </summary>
					GLONASS = 0x02,
					/// <summary>
					/// System Flag type 'ISCOBlockPresent'. If set, an ISCOBlock is required in this packet.
					/// </summary>
					ISCOBlockPresent = 0x10, 
				}

				/// <summary>
				/// [GSOF] Each enum demonstrate a SV Flag type.
				/// </summary>
				[Flags()]
				public enum SVFlagValues : byte
				{
					/// <summary>
					/// Flag type 'SV Unhealthy'. Set if SV is reported as unhealthy from receiver ephemeris data.
					/// </summary>
					Unhealthy = 0x01, 
					/// <summary>
					/// Flag type 'SV Used'. Set if SV, or additional satellite, is included in the position solution.
					/// </summary>
					Used = 0x02, 
					/// <summary>
					/// Flag type 'SV RAIM Fault'. Set if the measurement for this SV has been flagged as being a RAIM outlier.
					/// </summary>
					RAIMFault = 0x04, 
					/// <summary>
					/// Flag type 'SV RTK L1 Res'. (For RTK solutions.) Set if carrier-phase ambiguity on L1 is resolved for this SV.
					/// </summary>
					L1 = 0x08, 
					/// <summary>
					/// Flag type 'SV RTK L2 Res'. (For RTK solutions.) Set if carrier-phase ambiguity on L2 is resolved for this SV.
					/// </summary>
					L1L2 = 0x10
				}

				/// <summary>
				/// [GSOF] Each enum demonstrate a Solution Mode type.
				/// </summary>
				public enum SolutionModeValues : int
				{
					/// <summary>
					/// Solution Mode type 'Old'.
					/// </summary>
					Old = 0,
					/// <summary>
					/// Solution Mode type 'Clock Only'.
					/// </summary>
					ClockOnly,
					/// <summary>
					/// Solution Mode type 'Over-Determined Clock'.
					/// </summary>
					OverdeterminedClockOnly,
					/// <summary>
					/// Solution Mode type 'LL Solved, Hgt Fixed, Clock Solved'.
					/// </summary>
					LatLonFixedAltAndClock,
					/// <summary>
					/// Solution Mode type 'LL Solved, Hgt Fixed', Clock Fixed'.
					/// </summary>
					LatLonFixedAlt,
					/// <summary>
					/// Solution Mode type 'LL solved, Hgt Solved, Clock Solved'.
					/// </summary>
					LatLonAlt,
				}
			}

			#region RecordPosition Description

			//
			// 1 byte	SubBlock Type
			// 8 bytes	Latitude, radians
			// 8 bytes	Longitude, radians
			// 8 bytes	Altitude Above Ellipsoid, m
			// 4 bytes	North Velocity, m/s
			// 4 bytes	East Velocity, m/s
			// 4 bytes	Up Velocity, m/s
			// 4 bytes	Clock Offset, m
			// 4 bytes	Clock Drift, m/s
			// 2 bytes	HDOP
			// 2 bytes	VDOP
			// 2 bytes	TDOP
			// 2 bytes	North, m
			// 2 bytes	East, m
			// 2 bytes	Up, m
			// 2 bytes	RMS measure of position residuals, m
			// 2 bytes	Sigma UnitStdDev Posn
			//
			
			#endregion
			/// <summary>
			/// [GSOF] Contains all position related data.
			/// </summary>
			public class PositionBlock
			{
				/// <summary>
				/// [GSOF] Gets or sets Latitude, radians. If the base antenna is not fixed, this latitude will be the
				/// latitude of the antenna phase center.
				/// Setter is for internal use only.
				/// </summary>
				public long Latitude;
	
				/// <summary>
				/// [GSOF] Gets or sets Longitude, radians.
				/// Setter is for internal use only.
				/// </summary>
				public long Longitude;
	
				/// <summary>
				/// [GSOF] Gets or sets Altitude Above Ellipsoid, m. If the base antenna is not fixed, this height will be
				/// the height of the antenna phase center.
				/// Setter is for internal use only.
				/// </summary>
				public int Altitude;
	
				/// <summary>
				/// [GSOF] Gets or sets North Velocity, m/s.
				/// Setter is for internal use only.
				/// </summary>
				public int VelocityNorth;
	
				/// <summary>
				/// [GSOF] Gets or sets East Velocity, m/s.
				/// Setter is for internal use only.
				/// </summary>
				public int VelocityEast;
	
				/// <summary>
				/// [GSOF] Gets or sets Up Velocity, m/s.
				/// Setter is for internal use only.
				/// </summary>
				public int VelocityUp;
	
				/// <summary>
				/// [GSOF] Clock Offset, the error in the receiver clock based on GPS time.
				/// Setter is for internal use only.
				/// </summary>
				public int ClockOffset;
	
				/// <summary>
				/// [GSOF] Gets or sets Clock Drift, m/s.
				/// Setter is for internal use only.
				/// </summary>
				public int ClockDrift;
	
				/// <summary>
				/// [GSOF] Gets or sets HDOP.
				/// Setter is for internal use only.
				/// </summary>
				public ushort HDOP;
	
				/// <summary>
				/// [GSOF] Gets or sets VDOP.
				/// Setter is for internal use only.
				/// </summary>
				public ushort VDOP;
	
				/// <summary>
				/// [GSOF] Gets or sets TDOP.
				/// Setter is for internal use only.
				/// </summary>
				public ushort TDOP;
	
				/// <summary>
				/// [GSOF] Positional error in north direction, m.
				/// Setter is for internal use only.
				/// </summary>
				public ushort SigmaNorth;
	
				/// <summary>
				/// [GSOF] Positional error in east direction, m.
				/// Setter is for internal use only.
				/// </summary>
				public ushort SigmaEast;
	
				/// <summary>
				/// [GSOF] Positional error in up direction, m.
				/// Setter is for internal use only.
				/// </summary>
				public ushort SigmaUp;
	
				/// <summary>
				/// [GSOF] RMS measure of position residuals, m.
				/// Setter is for internal use only.
				/// </summary>
				public ushort RMS;
	
				/// <summary>
				/// [GSOF] Variance factor of final solution.
				/// Setter is for internal use only.
				/// </summary>
				public ushort UnitStdDev;
			}

			#region RecordRTKSolutions Description

			//
			// 1 byte	SubBlock Type
			// 1 byte	RTK Mode
			// 2 bytes	Age of differential
			// 1 byte	RTK Bit Flags
			//

			#endregion
			/// <summary>
			/// [GSOF] Contains RTK solution status.
			/// </summary>
			public class RTKSolutionsBlock
			{
				/// <summary>
				/// [GSOF] Gets or sets RTK Mode.
				/// Setter is for internal use only.
				/// </summary>
				public byte RTKMode;
	
				/// <summary>
				/// [GSOF] Gets or sets Age of differential, seconds.
				/// Setter is for internal use only.
				/// </summary>
				public short AgeOfData;
	
				/// <summary>
				/// [GSOF] Gets or sets bit flags
				/// Setter is for internal use only.
				/// </summary>
				public byte[] RTKFlags;
	
			}

			#region RecordGLONASSInfo Description

			//
			// 1 byte	SubBlock Type
			// 4 bytes	Time Offset From GPS
			// 4 bytes	GLONASS to GPS Time Drift Difference
			// 1 byte	Bit flags
			// 2 bytes	GLONASS SV TDOP
			//

			#endregion
			/// <summary>
			/// [GSOF] Contains Glonass status details.
			/// </summary>
			public class GLONASSBlock
			{
				/// <summary>
				/// [GSOF] Gets or sets Time Offset From GPS.
				/// Setter is for internal use only.
				/// </summary>
				public int TimeOffsetFromGPS;

				/// <summary>
				/// [GSOF] Gets or sets GLONASS to GPS Time Drift Difference.
				/// Setter is for internal use only.
				/// </summary>
				public int TimeDriftFromGPS;

				/// <summary>
				/// [GSOF] Gets or sets Bit flags.
				/// Setter is for internal use only.
				/// </summary>
				public byte[] Flags;

				/// <summary>
				/// [GSOF] Gets or sets GLONASS SV TDOP.
				/// Setter is for internal use only.
				/// </summary>
				public short TDOP;


				/// <summary>
				/// [GSOF] Each enum demonstrate a bit flag types.
				/// </summary>
				[Flags()]
				public enum FlagValues : byte
				{
					/// <summary>
					/// Flag type 'GLONASS TDOP Available'. Set if GLONASS TDOP is available in this subrecord.
					/// </summary>
					TDOPAvailable = 0x01, 
				}
			}

			#region RecordISCOInfo Description

			//
			//	***************************************************
			//	* ISCO block for first antenna, length = 16, SV=8 *
			//	***************************************************
			//
			//	1 byte	SubBlock Type							(BL1 means first antenna)
			//	1 byte	Length
			//	1 byte	Bit Flags
			//
			//	---------------------------
			//	* ISCO Entry for SV#10					*
			//	---------------------------
			//	1 byte	Bit Flags (first nibble is length)
			//	4 byte	Distance * 100 (meters)
			//
			//	---------------------------
			//	* ISCO Entry for SV#1					*
			//	---------------------------
			//	1 byte	Bit Flags (first nibble is length)
			//	4 byte	Distance * 100 (meters)
			//
			//	---------------------------
			//	* ISCO Entry for SV#21					*
			//	---------------------------
			//	1 byte	Bit Flags (first nibble is length)
			//	4 byte	Distance * 100 (meters)
			//
			//	---------------------------
			//	* ISCO Entry for SV#23					*
			//	---------------------------
			//	1 byte	Bit Flags (first nibble is length)
			//	4 byte	Distance * 100 (meters)
			//
			//	**********************************************
			//	* length = 16, SV=8 for second antenna(BL2) *
			//	**********************************************
			//
			//	1 Byte	SubBlock Type							(BL2 means second antenna)
			//	1 byte	Length
			//	1 byte	Bit Flags
			//
			//	---------------------------
			//	* ISCO Entry for SV#10					*
			//	---------------------------
			//	1 byte	Bit Flags (first nibble is length)
			//	4 byte	Distance * 100 (meters)
			//

			#endregion
			/// <summary>
			/// [GSOF] Contains information used to compute misclosure for a wide area RTK solution on rover.
			/// ISCO is the acronym for Inter SV Code Offset.
			/// </summary>
			public class ISCOBlock
			{
				/// <summary>
				/// [GSOF] Gets or sets Header.
				/// Setter is for internal use only.
				/// </summary>
				public byte[] Header;

				/// <summary>
				/// [GSOF] Gets or sets Entries.
				/// Setter is for internal use only.
				/// </summary>
				public ISCOEntry[] Entries;
			}

			/// <summary>
			/// [GSOF] Gets or sets entry fields.
			/// </summary>
			public class ISCOEntry
			{
				/// <summary>
				/// [GSOF] Gets or sets Information.
				/// Setter is for internal use only.
				/// </summary>
				public byte[] Info;

				/// <summary>
				/// [GSOF] Gets or sets Offset.
				/// Setter is for internal use only.
				/// </summary>
				public long Offset;
			}

			#region RecordSVInfo Description

			//
			//	1 byte	SV ID
			//	1 byte	SV Type
			//	1 byte	Flags			 
			//

			#endregion
			/// <summary>
			/// [GSOF] Contains GPS Satellite ID.
			/// </summary>
			public class SVBlock
			{
				/// <summary>
				/// [GSOF] Gets or sets SV ID.
				/// Setter is for internal use only.
				/// </summary>
				public byte ID;

				/// <summary>
				/// [GSOF] Gets or sets SV type.
				/// Setter is for internal use only.
				/// </summary>
				public byte Type;
	
				/// <summary>
				/// [GSOF] Gets or sets Flags.
				/// Setter is for internal use only.
				/// </summary>
				public byte[] Flags;

				/// <summary>
				/// [GSOF] Each enum demonstrate a Flag type.
				/// </summary>
				[Flags()]
				public enum SVFlags : byte
				{
					/// <summary>
					/// Flag type 'Unhealthy'. Set if SV is reported as unhealthy from receiver ephemeris data.
					/// </summary>
					Unhealthy = 0x01,
					/// <summary>
					/// Flag type 'Used in position'. Set if the SV is included in the final position computation.
					/// </summary>
					UsedInPosition = 0x02,
					/// <summary>
					/// Flag type 'RAIM Fault'. Set if the measurement for this SV has been flagged as being a RAIM outlier.
					/// </summary>
					RAIMFault = 0x04,
					/// <summary>
					/// Flag type 'RTK L1 resolved'. Set if the L1 carrier ambiguity is resolved.
					/// </summary>
					RTKL1Resolved = 0x08,
					/// <summary>
					/// Flag type 'RTK L2 resolved'. Set if the L2 carrier ambiguity is resolved.
					/// </summary>
					RTKL2Resolved = 0x10
				}
			}

			/// <summary>
			/// [GSOF] Contains all blocks of an enhanced position record.
			/// </summary>
			public class EnhancedPositionData
			{
				/// <summary>
				/// [GSOF] Gets or sets position header block.
				/// </summary>
				public PositionHeaderBlock PositionHeader
				{
					get;
					set;
				}

				/// <summary>
				/// [GSOF] Gets or sets position block.
				/// </summary>
				public PositionBlock Position
				{
					get;
					set;
				}

				/// <summary>
				/// [GSOF] Gets or sets RTK solutions block.
				/// </summary>
				public RTKSolutionsBlock RTKSolutions
				{
					get;
					set;
				}

				/// <summary>
				/// [GSOF] Gets or sets GLONASS block.
				/// </summary>
				public GLONASSBlock GLONASSInfo
				{
					get;
					set;
				}

				/// <summary>
				/// [GSOF] Gets or sets ISCO block.
				/// </summary>
				public ISCOBlock ISCOInfo
				{
					get;
					set;
				}

				/// <summary>
				/// [GSOF] Gets or sets SV Info.
				/// </summary>
				public ReadOnlyCollection<SVBlock> SVInfo
				{
					get;
					set;
				}
			}

			#region Class Properties

			/// <summary>
			/// [GSOF] Gets or sets <see cref="EnhancedPositionData"/> that contains range of data.
			/// Setter is for internal use only.
			/// </summary>
			public EnhancedPositionData Data { get; private set; }
			
			#endregion

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="frame"></param>
			public RawDataEnhancedPosition(IRawDataReceivedFrame frame) 
				: base(frame, RawDataReceivedDataID.EnhancedPosition)
			{
				// Each block below runs in its own try/catch and returns on failure, so Data stays
				// null and MarkValid is never reached unless every block decodes.
				bool error = false;
				byte ReadAs = 0;

				EnhancedPositionData PosData = new EnhancedPositionData();

				byte Length = 0;

				// Length (1 Byte)
				error = false;
				try
				{
					// The leading length byte is read to advance the frame cursor; its value is
					// not used to bound the reads that follow.
					FrameAccessor.GetValue(frame, out Length);
				}
				catch (Exception exception)
				{
					error = true;
					Log.Instance(this).Error(exception.Message, exception);
				}
				// Return if we have an error
				if (error)
				{
					return;
				}

				#region Header block
				// Block order is fixed by the wire layout: header, position, optional RTK,
				// optional GLONASS, optional ISCO, then SV info. Reordering these regions
				// misaligns every later field.
				error = false;
				try
				{
					// Position header
					PosData.PositionHeader = new PositionHeaderBlock();

					// Length (1 Byte)
					FrameAccessor.GetValue(frame, out ReadAs); // Already know from PosData.Header.Length

					// GPS Week (2 Bytes)
					FrameAccessor.GetValue(frame, out PosData.PositionHeader.Week);

					// GPS Time of Week (4 Bytes)
					FrameAccessor.GetValue(frame, out PosData.PositionHeader.TimeOfWeek);

					// Motion State (1 Byte)
					FrameAccessor.GetValue(frame, out PosData.PositionHeader.MotionState);

					// Tracked SVs (1 Byte)
					FrameAccessor.GetValue(frame, out PosData.PositionHeader.TrackedSVsCount);

					// Used SV Count Byte Field (1 Byte)
					FrameAccessor.GetValue(frame, out PosData.PositionHeader.UsedSVCount);

					// RAIM Flags (1 Byte)
					FrameAccessor.GetValue(frame, out PosData.PositionHeader.RaimInfo);

					// System Flags (1 Byte)
					frame.GetFlags(ref PosData.PositionHeader.SystemsFlags);

					// Solution mode (1 Byte)
					FrameAccessor.GetValue(frame, out PosData.PositionHeader.SolutionMode);

					// Augmentation type (1 Byte)
					FrameAccessor.GetValue(frame, out PosData.PositionHeader.AugmentationType);

					// Position type (1 Byte)
					FrameAccessor.GetValue(frame, out PosData.PositionHeader.ProcessingType);
				}
				catch (Exception exception)
				{
					error = true;
					Log.Instance(this).Error(exception.Message, exception);
				}
				// Return if we have an error
				if (error)
				{
					return;
				}
				#endregion

				#region Position block
				error = false;
				// If this block throws, PositionHeader is already assigned on PosData, but PosData
				// is discarded because the constructor returns before Data is set.
				try
				{
					// Position
					PosData.Position = new PositionBlock();
				
					// Length (1 Byte)
					FrameAccessor.GetValue(frame, out ReadAs);	//Already know from PosData.Length

					// Latitude (8 Byte)
					FrameAccessor.GetValue(frame, out PosData.Position.Latitude, 6, ByteOrderType.LsbMsb);
				
					// Longitude (8 Byte)
					// LSB First, MSB Last
					FrameAccessor.GetValue(frame, out PosData.Position.Longitude, 6, ByteOrderType.LsbMsb);
				 
					// Sub Altitude (4 Byte)
					FrameAccessor.GetValue(frame, out PosData.Position.Altitude);
				
					// North velocity (4 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.VelocityNorth);

					// East Velocity (4 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.VelocityEast);
				
					// Up Velocity (4 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.VelocityUp);
				
					// Clock Offset (4 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.ClockOffset);
				
					// Clock Drift (4 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.ClockDrift);
				
					// HDOP value (2 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.HDOP);
				
					// VDOP value (2 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.VDOP);
				
					// TDOP value (2 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.TDOP);
				
					// North Sigma (2 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.SigmaNorth);
				
					// East Sigma (2 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.SigmaEast);

					// Up Sigma (2 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.SigmaUp);
				
					// RMS Measurement (2 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.RMS);
				
					// Sigma Unit Std Dev (2 Bytes)
					FrameAccessor.GetValue(frame, out PosData.Position.UnitStdDev);
				}
				catch (Exception exception)
				{
					error = true;
					Log.Instance(this).Error(exception.Message, exception);
				}
				// Return if we have an error
				if (error)
				{
					return;
				}
				#endregion

				#region RTK block

				error = false;
				try
				{
					// RTK Sub Block Exist only if Augmentation Type is 3, 4, 5 or 6
					bool bRTKBlockExist = false;
					// Only augmentation values 3 to 6 carry an RTK sub-block. Any other value,
					// including codes not defined in the enum, skips it, and the next byte is read
					// as the GLONASS or ISCO length.
					switch ((PositionHeaderBlock.AugmentationValues)PosData.PositionHeader.AugmentationType)
					{
						case PositionHeaderBlock.AugmentationValues.RTKFloat:
						case PositionHeaderBlock.AugmentationValues.RTKFixed:
						case PositionHeaderBlock.AugmentationValues.WideAreaRTKFloat:
						case PositionHeaderBlock.AugmentationValues.WideAreaRTKFixed:
							bRTKBlockExist = true;
							break;
					}

					if (bRTKBlockExist)
					{
						// RTKSolutions stays null when the block is absent, so consumers must
						// null-check it rather than rely on zero fields.
						PosData.RTKSolutions = new RTKSolutionsBlock();

						// RTK Block Length (1 Bytes)
						FrameAccessor.GetValue(frame, out ReadAs); // Already know from PosData.Header.Length

						// RTK mode (1 Byte)
						FrameAccessor.GetValue(frame, out PosData.RTKSolutions.RTKMode);
				
						// Age Of Data (2 Bytes)
						FrameAccessor.GetValue(frame, out PosData.RTKSolutions.AgeOfData);

						// RTK Flags (1 Byte)
						frame.GetFlags(ref PosData.RTKSolutions.RTKFlags);
					}
				}
				catch (Exception exception)
				{
					error = true;
					Log.Instance(this).Error(exception.Message, exception);
				}
				// Return if we have an error
				if (error)
				{
					return;
				}

				#endregion

				#region Glonass block

				error = false;
				try
				{
					// Glonass is optional, check system flag bit 1 for enabling it
					if ((PosData.PositionHeader.SystemsFlags[0] & (byte)PositionHeaderBlock.SystemsFlagValues.GLONASS) == (byte)PositionHeaderBlock.SystemsFlagValues.GLONASS) 
					{
						// Gated on bit 0x02 of the first system flags byte. If the receiver sends
						// the block without the bit set, its bytes are parsed as the next block.
						PosData.GLONASSInfo = new GLONASSBlock();

						// Glonass block length (1 Byte);
						FrameAccessor.GetValue(frame, out ReadAs);	// We already know this from sub-block length

						// Time Offset To GPS (4 Bytes)
						FrameAccessor.GetValue(frame, out PosData.GLONASSInfo.TimeOffsetFromGPS);

						// Time Drift To GPS (4 Bytes)
						FrameAccessor.GetValue(frame, out PosData.GLONASSInfo.TimeDriftFromGPS);

						frame.GetFlags(ref PosData.GLONASSInfo.Flags);

						// TDOP is read only when flag bit 0x01 is set. Otherwise it stays 0 and
						// the two bytes are not consumed.
						if ((PosData.GLONASSInfo.Flags[0] & (byte)GLONASSBlock.FlagValues.TDOPAvailable) == (byte)GLONASSBlock.FlagValues.TDOPAvailable) 
						{
							FrameAccessor.GetValue(frame, out PosData.GLONASSInfo.TDOP);
						}
					}
				}
				catch (Exception exception)
				{
					error = true;
					Log.Instance(this).Error(exception.Message, exception);
				}
				// Return if we have an error
				if (error)
				{
					return;
				}

				#endregion

				#region ISCO block
				error = false;
				try
				{
					// ISCO is optional, check system flag bit 4 to see if ISCO Block is present
					if ((PosData.PositionHeader.SystemsFlags[0] & (byte)PositionHeaderBlock.SystemsFlagValues.ISCOBlockPresent) == (byte)PositionHeaderBlock.SystemsFlagValues.ISCOBlockPresent) 
					{
						// Gated on bit 0x10 of the system flags. ReadAs, read next, is the block
						// length and is the only bound for the entry loop below.
						PosData.ISCOInfo = new ISCOBlock();

						// Block length (1 Byte)
						FrameAccessor.GetValue(frame, out ReadAs);	// We already know this from sub-block length
						
						frame.GetFlags(ref PosData.ISCOInfo.Header);

						// The byte count starts with the length byte plus the header flags. For
						// example, with a 1-byte header, bytesRead = 2, and entries are read only
						// if ReadAs is greater than 2.
						int bytesRead = 1 + PosData.ISCOInfo.Header.Length;
						// More than one SV ?
						if (bytesRead < ReadAs)
						{
							List<ISCOEntry> ISCOEntryList = new List<ISCOEntry>();
							ISCOEntry ISCOERecord = null;
							// If the header alone fills the block, Entries stays null instead of
							// becoming an empty array.
							int entryLength = 0;
							bool stillReading = true;

							// The loop runs at least once and stops only when bytesRead reaches
							// ReadAs. Entries are not required to land exactly on the declared
							// length.
							while (stillReading)
							{
								ISCOERecord = new ISCOEntry();

								frame.GetFlags(ref ISCOERecord.Info);

								// The high nibble of each entry's flag byte gives its offset width
								// in bytes (0 to 15). For example, 0x4? means a 4-byte
								// little-endian offset, so the entry spans 1 + 4 = 5 bytes.
								entryLength = (ISCOERecord.Info[0]  & 0xF0) >> 4;
								FrameAccessor.GetValue(frame, out ISCOERecord.Offset, entryLength, ByteOrderType.LsbMsb);
						
								// An entry whose nibble is 0 still advances the count by its flag
								// bytes, so the loop always progresses by at least Info.Length per
								// pass.
								bytesRead += ISCOERecord.Info.Length + entryLength;
								ISCOEntryList.Add(ISCOERecord);

								// More than one SV ?
								if (bytesRead >= ReadAs)
								{
									stillReading = false;
								}
							}
							PosData.ISCOInfo.Entries = ISCOEntryList.ToArray();
							ISCOEntryList = null;
						}
					}
				}
				catch (Exception exception)
				{
					error = true;
					Log.Instance(this).Error(exception.Message, exception);
				}
				// Return if we have an error
				if (error)
				{
					return;
				}
				#endregion

				#region SVInfo block
				error = false;
				try
				{
					// Block length (1 Byte)
					FrameAccessor.GetValue(frame, out ReadAs);

					// One 3-byte record is read per tracked SV, taken from the header count, not
					// from the block length just read.
					int tracked = PosData.PositionHeader.TrackedSVsCount;
					// With zero tracked SVs, SVInfo stays null rather than becoming an empty
					// collection.
					if (tracked > 0)
					{
						List<SVBlock> SVInfos = new List<SVBlock>(tracked);
						SVBlock SVInfo = null;
						// SV blocks (3 bytes for each GNSS tracked satellites)
						for (int i = 0; i < tracked; i++)
						{
							SVInfo = new SVBlock();

							// SV Id (1 Byte)
							FrameAccessor.GetValue(frame, out SVInfo.ID);

							// SV Type (1 Byte)
							FrameAccessor.GetValue(frame, out SVInfo.Type);

							// Flags (1 Byte)
							frame.GetFlags(ref SVInfo.Flags);

							SVInfos.Add(SVInfo);							
						}

						// Make it read-only so that nothing funny could happen
						PosData.SVInfo = new ReadOnlyCollection<SVBlock>(SVInfos);
						SVInfos = null;
					}
				}
				catch (Exception exception)
				{
					error = true;
					Log.Instance(this).Error(exception.Message, exception);
				}
				// Return if we have an error
				if (error)
				{
					return;
				}
				#endregion

				// Data is published only after all blocks decode, so a valid instance always has a
				// non-null Data with header and position set.
				Data = PosData;
				MarkValid(frame.Timestamp);
			}

			/// <summary>
			/// internal copy constructor
			/// </summary>
			/// <param name="other">a channel to copy</param>
			private RawDataEnhancedPosition(RawDataEnhancedPosition other)
				: base(other)
			{
				// The base state is copied by the base constructor. Data is carried over by
				// reference, so a clone shares the decoded blocks of the original.
				if (other == null)
				{
					throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
				}
				Data = other.Data;
			}

			/// <summary>
			/// Creates a copy of this object.
			/// </summary>
			/// <returns>a copy of this object</returns>
			public override object Clone()
			{
				return new RawDataEnhancedPosition(this);
			}
		}
	}
