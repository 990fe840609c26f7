/*
 * Turns SiRF receiver messages into a published week time, tracking state and position solution,
 * and keeps each result in the shared GNSSDataFactoryStateData. The Process methods only store
 * geodetic navigation, measured navigation and measured tracker messages; a clock status message
 * is what triggers publishing. The week time goes out once geodetic data is stored. The tracking
 * state and then the position solution follow only when the other two messages are stored as well.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;

using Brimeto.BRANELOR.GalneNix.Oyster.Core;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData;

using Brimeto.BRANELOR.GalneNix.CoralReef;

#endregion

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    public class SiRFGNSSReceivedDataFactory : GNSSReceivedDataFactoryBase<SiRFReceivedFrame, ISiRFReceivedData>, IReceiverStatusEvents, IEpochDataEvents
    {
        #region Constructors

        public SiRFGNSSReceivedDataFactory( GNSSDataFactoryStateData stateData )
        {
            StateData = stateData;

            // Reference the event so it counts as used.
            if( HardwareStatusReceived != null )
            {
                HardwareStatusReceived.Equals( HardwareStatusReceived );
            }
        }

        #endregion Constructors

        #region Public Methods

        #region GNSSReceivedDataFactoryBase methods

        public override void OnDataReceived( ISiRFReceivedData data )
        {

        }

        public override void OnBootComplete( IReceiverInfo info, IReceiverCapabilities capabilities )
        {
        }
      
        public override void Reset()
        {
        }

        #endregion GNSSReceivedDataFactoryBase methods

        #endregion Public Methods

        #region Private Methods

        private void ProcessClockStatus( SiRFClockStatus data )
        {
            // Without stored geodetic navigation nothing is published, not even the week time.
            if( GeoNavData == null )
            {
                return;
            }

            DateTime utcDateTime = new DateTime( GeoNavData.UTCYear, GeoNavData.UTCMonth, GeoNavData.UTCDay, GeoNavData.UTCHour, GeoNavData.UTCMinute, GeoNavData.UTCMilliseconds / 1000, ( GeoNavData.UTCMilliseconds * 1000 ) % 1000 );
            DateTime gpsDateTime = GPSDateTime.FromGPS( GeoNavData.GPSWeek, GeoNavData.GPSTimeOfWeek, (UInt16)GPSWalker.OffsetReference.Unknown );

            // The week time uses the clock status message's own GPS week and time of week, not the
            // stored geodetic data.
            StateData.WeekTime = new WeekTime( GPSDateTime.FromGPS( data.GPSWeek, data.GPSTimeOfWeek, (UInt16)GPSWalker.OffsetReference.Unknown ) );
            ( (IPublishable)StateData.WeekTime ).Timestamp = new Timestamp();
            ProtectedEventHandlerHelper.Publish( WeekTimeReceived, StateData.WeekTime );

            // Without both the measured navigation and measured tracker messages, only the week
            // time is published.
            if( MeasuredNavData == null || MeasuredTrackerData == null )
                return;
            
            // Order matters here: PublishPositionSolution keeps only the used satellites it finds
            // in StateData.TrackingState, so the tracking state must first be rebuilt from the
            // current tracker message.
            PublishTrackingState();
            PublishPositionSolution( data );
        }

        private void ProcessGeodeticNavigation( SiRFGeodeticNavigation data )
        {
            GeoNavData = data;
        }

        private void ProcessMeasuredNagivation( SiRFMeasuredNagivation data )
        {
            MeasuredNavData = data;
        }

        private void ProcessMeasuredTracker( SiRFMeasuredTracker data )
        {
            MeasuredTrackerData = data;
        }

        private void ProcessNavigationDGPS( SiRFNavigationDGPS data )
        {
        }

        private void ProcessNavigationMeasurement( SiRFNavigationMeasurement data )
        {
        }

        private void ProcessNavigationParameters( SiRFNavigationParameters data )
        {
        }

        private void ProcessSBASParameters( SiRFSBASParameters data )
        {
        }

        private void ProcessSoftwareVersion( SiRFSoftwareVersion data )
        {

        }

        private void PublishTrackingState()
        {
            // With no entries the method returns before touching StateData, so the previous
            // tracking state stays and nothing is published.
            if( MeasuredTrackerData.SVEntries == null || MeasuredTrackerData.SVEntries.Count == 0 )
            {
                return;
            }

            SatelliteDetails satDetails = null;
            SVBandDetails bandDetails = null;

            TrackingState trackingState = new TrackingState();
            foreach( SiRFMeasuredTracker.SVEntry sv in MeasuredTrackerData.SVEntries )
            {
                if( ( ( sv.State & 0x040 ) != 0 ) ) { continue; }   // Test for disagreement and invalid SVs. If unusable continue.

                SVID svID = new SVID( (byte)sv.PRN );
                if( !svID.IsValid )
                {
                    continue;
                }

                satDetails = new SatelliteDetails( svID );
                // Raw azimuth counts in steps of 1.5 degrees and raw elevation in half degrees,
                // and both are converted to radians; e.g. azimuth 120 gives 180 degrees (about
                // 3.14) and elevation 90 gives 45 degrees (about 0.785).
                satDetails.Azimuth = ( sv.Azimuth / ( 2.0 / 3.0 ) * ( 3.1415926535897931 / 180.0 ) );
                satDetails.Elevation = ( sv.Elevation / 2.0 * ( 3.1415926535897931 / 180.0 ) );
                // The used list is looked up by PRN, so a satellite counts as used only if its PRN
                // appears in SVsUsed.
                satDetails.IsUsed = MeasuredNavData.SVsUsed.Contains( (Byte)satDetails.ID.PRN );

                bandDetails = new SVBandDetails();
                // Only the first SNR entry is used; a null array leaves the SNR at its default.
                if( sv.SNRs != null )
                {
                    bandDetails.SNR = sv.SNRs[ 0 ];
                }

                bandDetails.IsTracking = true;

                satDetails.SetBand( SVBandType.L1, bandDetails );

                // Bit 0x080 of the state flags marks ephemeris as available.
                satDetails.EphemerisAvailable = ( ( sv.State & 0x080 ) != 0 );

                trackingState.SetDetails( satDetails );
            }

            // The whole tracking state is replaced, so satellites missing from this tracker
            // message drop out of it.
            StateData.TrackingState = trackingState;
            ( (IPublishable)StateData.TrackingState ).Timestamp = new Timestamp();
            ProtectedEventHandlerHelper.Publish( TrackingStateReceived, (ITrackingState)StateData.TrackingState );
        }

        private void PublishPositionSolution( SiRFClockStatus clockData )
        {
            PositionSolution posSolution = new PositionSolution();
            posSolution.WeekTime = GPSDateTime.FromGPS( MeasuredNavData.GPSWeek, MeasuredNavData.GPSTimeOfWeek, (UInt16)GPSWalker.OffsetReference.Unknown );
            posSolution.Position = new Position3D( GeoNavData.Latitude, GeoNavData.Longitude, GeoNavData.AltitudeHAE, true );

            List<SVID> svIDs = new List<SVID>();
            SVID svID;
            // Only valid SVIDs that also appear in the current tracking state are listed, so a
            // satellite skipped in PublishTrackingState is left out here too.
            foreach( Byte sv in MeasuredNavData.SVsUsed )
            {
                svID = new SVID( sv );
                if( svID.IsValid && StateData.TrackingState.ContainsKey( svID ) )
                {
                    svIDs.Add( svID );
                }
            }
            posSolution.Satellites = svIDs.ToArray();

            // Speed, course and climb rate arrive in hundredths, and course is in degrees, which
            // are converted to radians; e.g. speed 250 and course 9000 give 2.5 at 90 degrees, so
            // x is about 0 and y is 2.5.
            double speedOverGround = GeoNavData.SpeedOverGround / Math.Pow( 10, 2 );
            double courseOverGround = ( GeoNavData.CourseOverGround / Math.Pow( 10, 2 ) ) * ( Math.PI / 180.0 );
            double x = speedOverGround * Math.Cos( courseOverGround );
            double y = speedOverGround * Math.Sin( courseOverGround );
            double z = GeoNavData.ClimbRate / Math.Pow( 10, 2 );
            posSolution.Velocity3D = new Axis3D( x, y, z );

            // The previous solution's heading feeds CalculateHeading; for the first solution null
            // is passed.
            Heading fixedHeading = null;
            if( StateData.PositionSolution != null )
                fixedHeading = StateData.PositionSolution.Heading;

            posSolution.DOPInfo = new DOPInfo();
            // HDOP arrives scaled by 5; e.g. raw 10 gives 2.0, VDOP 3.0 and PDOP sqrt(2^2 +
            // 3^2), about 3.61.
            posSolution.DOPInfo.HDOP = MeasuredNavData.HDOP / 5.0;
            posSolution.DOPInfo.VDOP = posSolution.DOPInfo.HDOP * 1.5;
            posSolution.DOPInfo.PDOP = Math.Sqrt( posSolution.DOPInfo.HDOP * posSolution.DOPInfo.HDOP + posSolution.DOPInfo.VDOP * posSolution.DOPInfo.VDOP );
            // These messages give no source for TDOP, so it is set to zero.
            posSolution.DOPInfo.TDOP = 0.0;

            posSolution.Heading = GNSSAlgorithms.CalculateHeading( posSolution.Velocity3D, fixedHeading );

            posSolution.Clock = new Clock( clockData.ClockDrift, clockData.ClockBias );
            // EHPE divided by 100 serves both horizontal axes, and EVPE divided by 100 serves the
            // vertical one.
            posSolution.QAQCInfo = new Axis3D( GeoNavData.EHPE / 100.0, GeoNavData.EHPE / 100.0, GeoNavData.EVPE / 100.0 );
            posSolution.Timestamp = new Timestamp();

            // The solution is stored before publishing so that the next solution can read this
            // one's heading.
            StateData.PositionSolution = posSolution;
            ProtectedEventHandlerHelper.Publish( PositionSolutionReceived, (IPositionSolution)StateData.PositionSolution );
        }

        #endregion Private Methods

        #region Public properties

        public event ProtectedEventHandler<IHardwareStatus> HardwareStatusReceived;
        public event ProtectedEventHandler<IWeekTime> WeekTimeReceived;
        public event ProtectedEventHandler<ITrackingState> TrackingStateReceived;
        public event ProtectedEventHandler<IPositionSolution> PositionSolutionReceived;

        #endregion Public properties

        #region Private properties

        GNSSDataFactoryStateData StateData { get; set; }

        /// <summary>
        /// Each property holds the latest message of its kind; its Process method overwrites it and
        /// the next clock status reads it, so older data stays in use until replaced.
        /// </summary>
        SiRFMeasuredNagivation MeasuredNavData { get; set; }
        SiRFGeodeticNavigation GeoNavData { get; set; }
        SiRFMeasuredTracker MeasuredTrackerData { get; set; }

        #endregion Private properties

    }
}
