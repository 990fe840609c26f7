namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA {
	using Brimeto.BRANELOR.GalneNix.CoralReef;
	using Brimeto.BRANELOR.GalneNix.Oyster.Core;
	using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
	using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData;
	using GNSSReceivedData = Oyster.GNSS.ReceivedData;
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	/// <summary>NMEA GNSS Received Data Factory.</summary>
	public class NMEAGNSSReceivedDataFactory:GNSSReceivedDataFactoryBase<NMEAReceivedFrame,
		INMEAReceivedData>, GNSSReceivedData::IEpochDataEvents {

        /// <summary>
        /// Expected message index of the next GSV sentence in the current set; starts at 1 and
        /// returns to 1 after the last message of a set.
        /// </summary>
        private byte _gsvIndex = 1;

		/// <summary>
		/// Until an RMC or ZDA sentence supplies a date, every incoming sentence overwrites the
		/// week time with the system UTC clock.
		/// </summary>
		private bool _seenFirstDate;

		/// <summary>
		/// GGA and RMC are held until one of the same UTC time of day arrives, so a position
		/// solution carries both position and velocity.
		/// </summary>
		private NMEAGPGGA _ggaData;

		private NMEAGPRMC _rmcData;

		/// <summary>
		/// Bit (PRN - 1) is set for each satellite the last GSA sentence listed as used; GSV reads
		/// it to mark IsUsed.
		/// </summary>
		private BitVector32 _usedSVs;

		public event ProtectedEventHandler<GNSSReceivedData::IWeekTime> WeekTimeReceived;

		public event ProtectedEventHandler<GNSSReceivedData::ITrackingState> TrackingStateReceived;

		public event ProtectedEventHandler<GNSSReceivedData::IPositionSolution> PositionSolutionReceived;

		/// <summary>Current State</summary>
		/// <value>The state data.</value>
		public GNSSDataFactoryStateData StateData { get; private set; }

		/// <summary>Initializes a new instance of the <see cref="NMEAGNSSReceivedDataFactory"/> class.</summary>
		public NMEAGNSSReceivedDataFactory(GNSSDataFactoryStateData stateData) {
			StateData = stateData;
		}

		/// <summary>
		/// Any exception from a sentence handler is logged and swallowed, so one bad sentence does
		/// not stop the stream; sentence IDs not listed are ignored.
		/// </summary>
		public override void OnDataReceived(
			INMEAReceivedData data) {
			if (_seenFirstDate == false) {
				// default to current UTC time until we see a date
				StateData.WeekTime=new GNSSReceivedData::WeekTime(GPSDateTime.FromSystemUTC());
			}
			try {
				switch (data.ID) {
					case "GPGGA": ProcessGPGGA((NMEAGPGGA)data); break;
					case "GPGSA": ProcessGPGSA((NMEAGPGSA)data); break;
					case "GPGSV": ProcessGPGSV((NMEAGPGSV)data); break;
					case "GPRMC": ProcessGPRMC((NMEAGPRMC)data); break;
					case "GPZDA": ProcessGPZDA((NMEAGPZDA)data); break;
				}
			} catch (Exception exception) {
				Log.Instance<NMEAGNSSReceivedDataFactory>(this).Error(exception.Message, exception);
			}
		}

		public override void OnBootComplete(IReceiverInfo info,
			IReceiverCapabilities capabilities) {}

		/// <summary>
		/// Clears all pairing and GSV sequencing state; the next sentence again falls back to
		/// system time until a date is seen.
		/// </summary>
		public override void Reset() {
			StateData=new GNSSDataFactoryStateData();
			_seenFirstDate=false;
			_gsvIndex=1;
			_ggaData=null;
			_rmcData=null;
		}

		protected void ProcessGPGGA(NMEAGPGGA data) {
			// A second GGA without a matching RMC publishes the held one without velocity before
			// it is replaced.
			if (_ggaData!=null) {
				PublishGPPositionSolution();
			}
			_ggaData=data;
			if (_rmcData!=null) {
				if (_ggaData.UTCTimeOfDay!=_rmcData.UTCTimeOfDay) {
					// GGA epoch moved on without our RMC epoch show up. Discard the data
					// we have and wait for the next ones.
					_rmcData=null;
				} else {
					// pair match, publish position solution
					PublishGPPositionSolution();
				}
			}
		}

		protected void ProcessGPGSA(NMEAGPGSA data) {
			// keep track of SVs actually used
			_usedSVs=new BitVector32();
			//if it has 0 valid SVs, don't worry setting the positions SV in PositionSolution
			//to ZERO SV's that would break the cache process accociated with the map screen (encountered in Aus)
			if (data.PositionSVs.Count != 0) {
				// PRNs with no known SVID are skipped, leaving their bit clear.
				foreach (var sv in data.PositionSVs) {
					if (null != SVID.GetFromGNSSPRN((byte)sv)) {
						// BitVector32 holds 32 bits, so only PRNs 1 to 32 map to a bit; e.g. PRN 5
						// sets mask 1 << 4 = 16.
						_usedSVs[1 << (sv - 1)] = true;
					}
				}
			}

			if (StateData.PositionSolution==null) {
				StateData.PositionSolution=new GNSSReceivedData::PositionSolution();
			}
			// DOP is replaced on every GSA even when no satellites were listed, and is later
			// copied into each published solution.
			StateData.PositionSolution.DOPInfo=new DOPInfo();
			StateData.PositionSolution.DOPInfo.PDOP=data.PDOP;
			StateData.PositionSolution.DOPInfo.HDOP=data.HDOP;
			StateData.PositionSolution.DOPInfo.VDOP=data.VDOP;
		}

		protected void ProcessGPGSV(NMEAGPGSV data) {
			// Accept only the expected next message, or a message 1 that starts a fresh set;
			// anything else is dropped.
			if (_gsvIndex!=data.MsgIndex&&1!=data.MsgIndex) {
				// out of sequence
				return;
			}
			if (1==data.MsgIndex&&1!=_gsvIndex) {
				// if we have started a complete new set, go forth and reset on
				// the first message of the set (since we might have missed groups).
				_gsvIndex=1;
			}
			if (1==_gsvIndex) {
				// first message of set, re-start our SV list
				StateData.TrackingState=new GNSSReceivedData::TrackingState();
			}
			SatelliteDetails satDetail=null;
			SVBandDetails svBand=null;
			if (null!=data.SVEntries&&data.SVEntries.Count!=0) {
				foreach (NMEAGPGSV.SVEntry sv in data.SVEntries) {
					try {
						// A failure for one satellite entry is logged and the remaining entries
						// are still processed.
						satDetail=new SatelliteDetails(SVID.GetFromNMEAPRN(sv.PRN));
						// NMEA format reports azimuth and elevation in degrees
						satDetail.Azimuth=(sv.Azimuth)*(Math.PI/180.0);
						satDetail.Elevation=(sv.Elevation)*(Math.PI/180.0);
						// The satellite's PRN indexes the same bit layout set in ProcessGPGSA.
						satDetail.IsUsed=_usedSVs[1 << (satDetail.ID.PRN-1)];
						svBand=new SVBandDetails();
						svBand.SNR=sv.SNR;
						svBand.IsTracking=true;
						satDetail.SetBand(SVBandType.L1,svBand);
						StateData.TrackingState.SetDetails(satDetail);
					} catch (Exception exception) {
						Log.Instance<NMEAGNSSReceivedDataFactory>(this).Error(exception.Message, exception);
					}
				}
			}
			// Tracking state is published only on the final message of a set, so subscribers see a
			// whole set at once.
			if (data.MsgIndex==data.MsgCount) {
				// include all SVs in the cache; a few will not be tracking though 
				// depending of the length of NMEA messages.
				((IPublishable)StateData.TrackingState).Timestamp=new Timestamp();
				ProtectedEventHandlerHelper.Publish<GNSSReceivedData::ITrackingState,
					GNSSReceivedData::ITrackingState>(TrackingStateReceived,
					StateData.TrackingState);
			}
			if (_gsvIndex==data.MsgCount) {
				// if we have seen a complete set, start watching for the next set
				_gsvIndex=1;
			} else {
				++_gsvIndex;
			}
		}

		protected void ProcessGPRMC(NMEAGPRMC data) {
			// From here on, the system-clock fallback in OnDataReceived stops applying.
			_seenFirstDate=true;
			StateData.WeekTime=new GNSSReceivedData::WeekTime(GPSDateTime.FromNMEAUTC(
				data.UTCTimeOfDay,(byte)data.Date.Day,
				(byte)data.Date.Month,(ushort)data.Date.Year));
			((IPublishable)StateData.WeekTime).Timestamp=new Timestamp();
			ProtectedEventHandlerHelper.Publish<GNSSReceivedData::IWeekTime,
				GNSSReceivedData::IWeekTime>(WeekTimeReceived, StateData.WeekTime);
			
			_rmcData=data;

			// Publishes only when both sentences share a time of day; a mismatched GGA is dropped
			// while this RMC waits for its GGA.
			if (_ggaData!=null) {
				if (_ggaData.UTCTimeOfDay==_rmcData.UTCTimeOfDay) {
					// pair match, publish position solution
					PublishGPPositionSolution();
				} else {
					// GGA epoch moved on without our RMC epoch show up. Discard the data
					// we have and wait for the next ones.
					_ggaData=null;
				}
			}
		}

		/// <summary>
		/// Updates week time only; ZDA takes no part in GGA/RMC pairing.
		/// </summary>
		protected void ProcessGPZDA(NMEAGPZDA data) {
			_seenFirstDate=true;
            StateData.WeekTime = new GNSSReceivedData::WeekTime(GPSDateTime.FromNMEAUTC(
				data.UTCTimeOfDay,data.UTCDay,data.UTCMonth,data.UTCYear));
            ((IPublishable)StateData.WeekTime).Timestamp=new Timestamp();
			ProtectedEventHandlerHelper.Publish<GNSSReceivedData::IWeekTime,
				GNSSReceivedData::IWeekTime>(WeekTimeReceived, StateData.WeekTime);
		}

		/// <summary>
		/// NMEA gives ddmm.mmmm; e.g. 4807.038 is 48 degrees + 7.038/60 = 48.1173 degrees, then
		/// converted to radians.
		/// </summary>
		private void ProcessGPPosition(ref GNSSReceivedData::PositionSolution positionSolution) {
			// convert lat/lon from NMEA minutes to radians
			var lat = (int)(_ggaData.Latitude / 100.0);
			var latrad = _ggaData.Latitude - lat * 100;
			latrad = (lat + latrad / 60.0) * (Math.PI / 180.0);
			if ((byte)'S' == _ggaData.LatitudeDirection) {
				latrad = -latrad;
			}
			// convert lat/lon, which comes in NMEA minutes, to radians
			var lon = (int)(_ggaData.Longitude / 100.0);
			var lonrad = _ggaData.Longitude - lon * 100;
			lonrad = (lon + lonrad / 60.0) * (Math.PI / 180.0);
			if ((byte)'W' == _ggaData.LongitudeDirection) {
				lonrad = -lonrad;
			}
			positionSolution.Position = new Position3D(latrad, lonrad,
				_ggaData.Altitude,false);
			
			// get positionSolution time by compositing data and time
			var current = StateData.WeekTime.DateTime.ToUTC();
			var solutionTime = new DateTime(current.Year, current.Month, current.Day);
			// The GGA time of day is hhmmss.ss as sent, read the way FromNMEAUTC reads it.
			solutionTime = GPSDateTime.FromNMEAUTC(_ggaData.UTCTimeOfDay, (byte)current.Day, (byte)current.Month, (ushort)current.Year).ToUTC();
			positionSolution.WeekTime = GPSDateTime.FromUTC(solutionTime);
		}

		private void ProcessGPVelocity(ref GNSSReceivedData::PositionSolution positionSolution) {
			// velocities, convert knots to m/s
			double velocity = _rmcData.SpeedKnots * 0.514;
			// convert heading to radians
			double bearing = _rmcData.Heading * (Math.PI / 180.0);
			// North component uses cosine and east uses sine, since heading is measured clockwise
			// from north; vertical velocity is unknown and set to 0.
			positionSolution.Velocity3D = new Axis3D(velocity * Math.Cos(bearing),
				velocity * Math.Sin(bearing), 0);

			if (StateData.PositionSolution!=null) {
				// The previous heading is handed to CalculateHeading as its fallback value.
				positionSolution.Heading=StateData.PositionSolution.Heading;
			}
			positionSolution.Heading=GNSSAlgorithms.CalculateHeading(positionSolution.Velocity3D,
				positionSolution.Heading);
		}

		private void PublishGPPositionSolution() {
			// reject in all cases but FIX, RTK supported
			if (_ggaData.Quality==0||StateData.TrackingState==null) {
				_rmcData=null;
				_ggaData=null;
				return;
			}
			var positionSolution=new GNSSReceivedData::PositionSolution();
			ProcessGPPosition(ref positionSolution);
			// RMC velocity is used only when it is from the same epoch and its status is 'A'.
			if (_rmcData!=null&&(_ggaData.UTCTimeOfDay==_rmcData.UTCTimeOfDay)) {
				// velocity can only be computed if the time of day from GGA matches that
				// from RMC.
				if ((byte)'A'==_rmcData.Status) {
					// fix is valid so we allow to use the data.
					ProcessGPVelocity(ref positionSolution);
				}
			}

			// match satellites
			var svlist=new List<SVID>();
			// Only satellites from the last GSA marked as used are listed in the solution.
			foreach (SatelliteDetails sat in StateData.TrackingState) {
				if (sat.IsUsed) {
					svlist.Add(sat.ID);
				}
			}
			positionSolution.Satellites=svlist.ToArray();
			svlist=null;

			// quality indicator
			switch ((NMEAGPGGA.QualityIndicator)_ggaData.Quality) {
				case NMEAGPGGA.QualityIndicator.GPS:
				case NMEAGPGGA.QualityIndicator.GPSPPS:
				case NMEAGPGGA.QualityIndicator.DeadReckoning:
					positionSolution.Augmentation=new Augmentation(Augmentation.
						SolutionType.Normal,Augmentation.EngineType.Software,
						Augmentation.SourceType.FullyVisible,Augmentation.
						OccupationType.Unknown,Augmentation.FrequencyType.L1,
						GNSS.RTC.RTXType.None);
					break;
				case NMEAGPGGA.QualityIndicator.DGPS:
					positionSolution.Augmentation=new Augmentation(Augmentation.
						SolutionType.DGPS,Augmentation.EngineType.Software,
						Augmentation.SourceType.RadioBeacon,Augmentation.
						OccupationType.Moving,Augmentation.FrequencyType.L1,
						GNSS.RTC.RTXType.None);
					break;
				case NMEAGPGGA.QualityIndicator.RTKFixed:
					positionSolution.Augmentation=new Augmentation(Augmentation.
						SolutionType.RTKFixed,Augmentation.EngineType.Actual,
						Augmentation.SourceType.RadioBeacon,Augmentation.
						OccupationType.Moving,Augmentation.FrequencyType.L1L2,
						GNSS.RTC.RTXType.None);
					break;
				case NMEAGPGGA.QualityIndicator.RTKFloat:
					positionSolution.Augmentation=new Augmentation(Augmentation.
						SolutionType.RTKFloat,Augmentation.EngineType.Actual,
						Augmentation.SourceType.RadioBeacon,
						Augmentation.OccupationType.Moving,
						Augmentation.FrequencyType.L1L2,
						GNSS.RTC.RTXType.None);
					break;
				case NMEAGPGGA.QualityIndicator.Simulator:
				case NMEAGPGGA.QualityIndicator.NoSolution:
				// Throws for quality values with no mapping, which OnDataReceived logs; the held
				// sentences are then still kept.
				default:
					// not valid
					throw new NotSupportedException("Invalid Quality Indicator");
			}

			// This assumes a GSA has already created StateData.PositionSolution; otherwise this
			// line throws.
			positionSolution.DOPInfo=StateData.PositionSolution.DOPInfo;
			
			// mark as valid
			positionSolution.Timestamp=new Timestamp();
			StateData.PositionSolution=positionSolution;
			positionSolution=null;
			ProtectedEventHandlerHelper.Publish<GNSSReceivedData::IPositionSolution,
				GNSSReceivedData::IPositionSolution>(PositionSolutionReceived, StateData.PositionSolution);

			// for safety
			_ggaData=null;			// both data sets been used
			_rmcData=null;
		}
	}
}
