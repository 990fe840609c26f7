using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using log4net;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
    /// <seealso cref="DCOLReceivedDataBase" />
    public sealed class DCOLRTKStat : DCOLReceivedDataBase
    {
        #region ReportType

        public enum ReportType : int
        {
            /// <summary>
            /// Extended RTK rover state frame.
            /// </summary>
            ExtendedRTKRoverState = 4,
            /// <summary>
            /// RTK Error Report.
            /// </summary>
            RTKErrorReport = 7,

            /// <summary>
            /// RTX coordinate data.
            /// </summary>
            RTXCoordinateData = 11
        }

        #endregion ReportType

        #region ReportDataBase
        public class ReportDataBase : IReportData
        {
            public ReportType Type
            {
                get;
                set;
            }
        }

        public class ExtendedRTKRoverState : ReportDataBase
        {
            #region RTKState

            public enum RTKStateType : int
            {
                /// <summary>
                /// Disabled (the RTK subsystem is turned off).
                /// </summary>
                Disabled = 0,
                /// <summary>
                /// No Position.
                /// </summary>
                NoPosition = 1,
                /// <summary>
                /// Unable to search (no matching base SV set found).
                /// </summary>
                UnableToSearch = 2,
                /// <summary>
                /// Searching (search parameters have been defined).
                /// </summary>
                Searching = 3,
                /// <summary>
                /// Propagating (possible candidate(s) found).
                /// </summary>
                Propagating = 4,
                /// <summary>
                /// Initialized (one candidate is clearly the best and was selected)
                /// </summary>
                Initialised = 5
            }

            #endregion RTKState

            #region IRTKState

            /// <summary>
            /// The type for the various RTK states.
            /// </summary>
            public interface IRTKState
            {
            }

            #endregion IRTKState

            #region RTKDisabledState

            /// <summary>
            /// The RTK subsystem is not running.
            /// </summary>
            public class RTKDisabledState : IRTKState
            {
                #region Reason

                /// <summary>
                /// The reason why the subsystem is not running.
                /// </summary>
                public byte Reason
                {
                    get;
                    set;
                }

                #endregion Reason
            }

            #endregion RTKDisabledState

            #region RTKNoPositionState

            /// <summary>
            /// No position. The subsystem has all the details but the operation could not complete because of a problem or limitation.
            /// </summary>
            public class RTKNoPositionState : IRTKState
            {
                #region Reason

                /// <summary>
                /// Failure or limitation.
                /// </summary>
                public byte Reason
                {
                    get;
                    set;
                }

                #endregion Reason
            }

            #endregion RTKNoPositionState

            #region RTKUnableToSearchState

            /// <summary>
            /// Unable to search. There is not enough information to define a search, or the current search type couldn't be set up.
            /// </summary>
            public class RTKUnableToSearchState : IRTKState
            {
                #region Reason

                /// <summary>
                /// The reason why a search could not take place.
                /// </summary>
                public byte Reason
                {
                    get;
                    set;
                }

                #endregion Reason

                #region TimeUntilSearch

                /// <summary>
                ///  Time (in seconds) until search will be attempted.
                /// </summary>
                public short TimeUntilSearch
                {
                    get;
                    set;
                }

                #endregion TimeUntilSearch
            }

            #endregion RTKUnableToSearchState

            #region RTKSearchingState

            /// <summary>
            /// Searching. The subsystem is working out which satellites to include in the search space, and defining basic search parameters.
            /// </summary>
            public class RTKSearchingState : IRTKState
            {
                #region SearchType

                /// <summary>
                /// The type of search being performed.
                /// </summary>
                public byte SearchType
                {
                    get;
                    set;
                }

                #endregion SearchType

                #region SearchWidth

                /// <summary>
                /// Number of cycles to search either side of the anchor point.
                /// </summary>
                public byte SearchWidth
                {
                    get;
                    set;
                }

                #endregion SearchWidth

                #region SearchSVCount

                /// <summary>
                /// Number of SVs that will participate in the search.
                /// </summary>
                public byte SearchSVCount
                {
                    get;
                    set;
                }

                #endregion SearchSVCount    

                #region SearchState

                /// <summary>
                /// The type of search algorithm in use.
                /// </summary>
                /// <remarks>Valid values are 1 or 2. 1 = Floating point. 2 = Integer.</remarks>
                public byte SearchState
                {
                    get;
                    set;
                }

                #endregion SearchState
            }

            #endregion RTKSearchingState

            #region RTKPropagatingState

            /// <summary>
            /// Propagating. The subsystem has completed the search and has possible candidates.
            /// </summary>
            public class RTKPropagatingState : IRTKState
            {
                #region SearchType

                /// <summary>
                /// The type of search being performed.
                /// </summary>
                /// <value>Either floating point (2) or fixed (integer) (3).</value>
                public byte SearchType
                {
                    get;
                    set;
                }

                #endregion SearchType

                #region SearchSVCount

                /// <summary>
                /// Number of SVs that will participate in the search.
                /// </summary>
                public byte SearchSVCount
                {
                    get;
                    set;
                }

                #endregion SearchSVCount

                #region PropagatingSVCount

                /// <summary>
                /// Number of satellites still remaining in the search space (a subset of the total search space).
                /// </summary>
                public byte PropagatingSVCount
                {
                    get;
                    set;
                }

                #endregion PropagatingSVCount

                #region SearchWidth

                /// <summary>
                /// Number of cycles to search either side of the anchor point.
                /// </summary>
                public byte SearchWidth
                {
                    get;
                    set;
                }

                #endregion SearchWidth

                #region TimeToInitialise

                /// <summary>
                /// Estimate of how long until the subsystem initializes (in seconds).
                /// </summary>
                public short TimeToInitialise
                {
                    get;
                    set;
                }

                #endregion TimeToInitialise

                #region SearchRatio

                /// <summary>
                /// The ratio between the best candidate and the second best candidate.
                /// </summary>
                public double SearchRatio
                {
                    get;
                    set;
                }

                #endregion SearchRatio

                #region RequiredSearchThreshold

                /// <summary>
                /// The minimum ratio used to determine if an initialization can be accepted.
                /// </summary>
                public double RequiredSearchThreshold
                {
                    get;
                    set;
                }

                #endregion RequiredSearchThreshold

                #region RMSBestCandidate

                /// <summary>
                /// The RMS value for the best candidate.
                /// </summary>
                public double RMSBestCandidate
                {
                    get;
                    set;
                }

                #endregion RMSBestCandidate

                #region AccumulatedPropagationEpochs

                /// <summary>
                /// The number of propagating epochs counted for the current propagation.
                /// </summary>
                public short AccumulatedPropagationEpochs
                {
                    get;
                    set;
                }

                #endregion AccumulatedPropagationEpochs

                #region AccumulatedDegreesOfFreedom

                /// <summary>
                /// The degrees of freedom used.
                /// </summary>
                public short AccumulatedDegreesOfFreedom
                {
                    get;
                    set;
                }

                #endregion AccumulatedDegreesOfFreedom

                #region SearchTime

                /// <summary>
                /// Length of search in seconds.
                /// </summary>
                public short SearchTime
                {
                    get;
                    set;
                }

                #endregion SearchTime

                #region EliminatedSVCount

                /// <summary>
                /// Number of satellite elimination events so far during this search.
                /// </summary>
                public byte EliminatedSVCount
                {
                    get;
                    set;
                }

                #endregion EliminatedSVCount
            }

            #endregion RTKPropagatingState

            #region RTKInitialisedState

            /// <summary>
            /// Initialized. Positions can be computed.
            /// </summary>
            public class RTKInitialisedState : IRTKState
            {
                #region LaneType

                /// <summary>
                /// The L2 filter type.
                /// </summary>
                public byte LaneType
                {
                    get;
                    set;
                }

                #endregion LaneType

                #region NewSearchSVCount

                /// <summary>
                /// Number of SVs that will participate in the search.
                /// </summary>
                public byte NewSearchSVCount
                {
                    get;
                    set;
                }

                #endregion NewSearchSVCount

                #region BackDataState

                /// <summary>
                /// The state of the backwards Kalman filters.
                /// </summary>
                public byte BackDataState
                {
                    get;
                    set;
                }

                #endregion BackDataState

                #region CurrentRMS

                /// <summary>
                /// The current RMS value.
                /// </summary>
                public double CurrentRMS
                {
                    get;
                    set;
                }

                #endregion CurrentRMS

                #region RMSAtInit

                /// <summary>
                /// The RMS value when the current initialization occurred.
                /// </summary>
                public double RMSAtInit
                {
                    get;
                    set;
                }

                #endregion RMSAtInit

                #region RatioAtInit

                /// <summary>
                /// The search/propagation ratio when the current initialization occurred.
                /// </summary>
                public double RatioAtInit
                {
                    get;
                    set;
                }

                #endregion RatioAtInit
            }

            #endregion RTKInitialisedState

            #region RTKState

            /// <summary>
            /// RTK rover state.
            /// </summary>
            public byte RTKState
            {
                get;
                set;
            }

            #endregion RTKState

            #region RoverFlags1

            /// <summary>
            /// Rover flags.
            /// </summary>
            public byte RoverFlags1
            {
                get;
                set;
            }

            #endregion RoverFlags1

            #region RoverFlags2

            /// <summary>
            /// Rover flags 2.
            /// </summary>
            public byte RoverFlags2
            {
                get;
                set;
            }

            #endregion RoverFlags2

            #region RTKFlags

            /// <summary>
            /// RTK flags.
            /// </summary>
            public byte RTKFlags
            {
                get;
                set;
            }

            #endregion RTKFlags

            #region DetailedInitState

            /// <summary>
            /// Defines the rover operational state in detail.
            /// </summary>
            public byte DetailedInitState
            {
                get;
                set;
            }

            #endregion DetailedInitState

            #region TrackedRoverL1SVCount

            /// <summary>
            /// Deprecated.  Use TrackedRoverDiffL2SVCount instead.
            /// </summary>
            public byte TrackedRoverL1SVCount
            {
                get;
                set;
            }

            #endregion TrackedRoverL1SVCount

            #region TrackedDiffSVCount

            /// <summary>
            /// The number of satellites tracked on the rover and in the differential feed.
            /// </summary>
            public byte TrackedDiffSVCount
            {
                get;
                set;
            }

            #endregion TrackedDiffSVCount

            #region RTKGPSTime

            /// <summary>
            /// GPS Time of current epoch (in milliseconds).
            /// </summary>
            public int RTKGPSTime
            {
                get;
                set;
            }

            #endregion RTKGPSTime

            #region TrackedRoverDiffL2SVCount

            /// <summary>
            /// TrackedRoverDiffL2SVCount.
            /// </summary>
            public byte TrackedRoverDiffL2SVCount
            {
                get;
                set;
            }

            #endregion TrackedRoverDiffL2SVCount

            #region InitSVCount

            /// <summary>
            /// Deprecated.
            /// </summary>
            public byte InitSVCount
            {
                get;
                set;
            }

            #endregion InitSVCount

            #region InitCounter

            /// <summary>
            /// The init counter.
            /// </summary>
            public byte InitCounter
            {
                get;
                set;
            }

            #endregion InitCounter

            #region SlipCounter

            /// <summary>
            /// The slip counter.
            /// </summary>
            public byte SlipCounter
            {
                get;
                set;
            }

            #endregion SlipCounter
                
            #region DiffTrackedSVFlags

            /// <summary>
            /// The tracked SV status.
            /// </summary>
            public ReadOnlyCollection<short> DiffTrackedSVFlags
            {
                get;
                set;
            }

            #endregion DiffTrackedSVFlags

            #region StateData

            /// <summary>
            /// The type for the various RTK states.
            /// </summary>
            public IRTKState StateData
            {
                get;
                set;
            }

            #endregion StateData
        }

        /// <summary>
        /// RTK Error Report.
        /// </summary>
        public class RTKErrorReport : ReportDataBase
        {
            #region ErrorType

            /// <summary>
            /// Error type.
            /// </summary>
            public byte ErrorType
            {
                get;
                set;
            }

            #endregion ErrorType

            #region AdditionalErrorInfo

            /// <summary>
            /// Error specific information.
            /// </summary>
            /// <remarks>The description of this field depends on the value of ErrorType.See the specific error information for more details.</remarks>
            public byte AdditionalErrorInfo
            {
                get;
                set;
            }

            #endregion AdditionalErrorInfo

            #region FullInitCounter

            /// <summary>
            /// Full initialization event counter.
            /// </summary>
            public short FullInitCounter
            {
                get;
                set;
            }

            #endregion FullInitCounter

            #region FullSlipCounter

            /// <summary>
            /// Full slip event counter.
            /// </summary>
            public short FullSlipCounter
            {
                get;
                set;
            }

            #endregion FullSlipCounter

            #region GPSTime

            /// <summary>
            ///  GPS time of report (in milliseconds).
            /// </summary>
            public int GPSTime
            {
                get;
                set;
            }

            #endregion GPSTime
        }

        /// <summary>
        /// RTX coordinate data.
        /// </summary>
        public class RTXCoordinateData : ReportDataBase
        {
            #region FrameFlag

            public byte FrameFlag
            {
                get;
                set;
            }

            #endregion FrameFlag

            #region Epoch

            public short Epoch
            {
                get;
                set;
            }

            #endregion Epoch

            #region TectonicPlate

            public byte TectonicPlate
            {
                get;
                set;
            }

            #endregion TectonicPlate

            #region ecefVelocityX

            public double ecefVelocityX
            {
                get;
                set;
            }

            #endregion ecefVelocityX

            #region ecefVelocityY

            public double ecefVelocityY
            {
                get;
                set;
            }

            #endregion ecefVelocityY

            #region ecefVelocityZ

            public double ecefVelocityZ
            {
                get;
                set;
            }

            #endregion ecefVelocityZ
        }

        #endregion ReportDataBase

        #region IReportData

        public interface IReportData
        {
            ReportType Type
            {
                get;
            }
        }

        #endregion IReportData

        #region Data

        public IReportData Data
        {
            get;
            private set;
        }

        #endregion Data

        #region DCOLRTKStat

        /// <summary>
        /// Decodes the frame payload by its first byte, the report type. Unknown types leave Data
        /// null and the object is not marked valid. Any exception is logged and swallowed, so
        /// callers must check validity rather than expect a throw.
        /// </summary>
        public DCOLRTKStat(IDCOLReceivedFrame frame)
            : base(frame, DCOLReceivedDataID.RTKStat)
        {
            try
            {
                byte messageType = 0;
                // The report type byte must be read before any other field, because the accessor
                // reads the frame in sequence and every later read depends on this position.
                FrameAccessor.GetValue(frame, out messageType);
                switch ((ReportType)messageType)
                {
                    case ReportType.ExtendedRTKRoverState:
                        Data = ProcessExtendedRTKRoverState(frame);
                        break;
                    case ReportType.RTKErrorReport:
                        Data = ProcessRTKErrorReport(frame);
                        break;
                    case ReportType.RTXCoordinateData:
                        Data = ProcessRTXCoordinateData(frame);
                        break;
                }

                // The process methods return null when they fail, so a frame is marked valid only
                // when a report was actually decoded.
                if (Data != null)
                {
                    MarkValid(frame.Timestamp);
                }
            }
            catch (Exception e)
            {
                Log.Instance<DCOLRTKStat>(this).Error(e.Message, e);
            }
        }

        #endregion DCOLRTKStat

        #region Clone

        /// <summary>
        /// Produce a deep copy of the object.
        /// </summary>
        /// <returns> A deep copy of the object. </returns>
        public override object Clone()
        {
            return new DCOLRTKStat(this);
        }

        #endregion Clone

        #region DCOLRTKStat

        /// <summary>
        /// Copies what the base class holds and the decoded report Data.
        /// </summary>
        private DCOLRTKStat(DCOLRTKStat other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            Data = other.Data;
        }

        #endregion DCOLRTKStat

        #region ProcessExtendedRTKRoverState

        /// <summary>
        /// Reads the fields in the fixed order in which they appear in the frame. Reordering any
        /// read shifts every field after it. Returns null, after logging, if the frame runs out or
        /// a read fails.
        /// </summary>
        private IReportData ProcessExtendedRTKRoverState(IDCOLReceivedFrame frame)
        {
            try
            {
                var result = new ExtendedRTKRoverState();

                result.Type = ReportType.ExtendedRTKRoverState;
                // RTKState is kept as a raw byte so that values outside RTKStateType are still
                // stored; those values simply leave StateData null.
                result.RTKState = FrameAccessor.GetValue(frame);
                result.RoverFlags1 = FrameAccessor.GetValue(frame);
                result.RoverFlags2 = FrameAccessor.GetValue(frame);
                result.RTKFlags = FrameAccessor.GetValue(frame);
                result.DetailedInitState = FrameAccessor.GetValue(frame);
                result.TrackedRoverL1SVCount = FrameAccessor.GetValue(frame);
                result.TrackedDiffSVCount = FrameAccessor.GetValue(frame);
                // The GPS time is a four-byte field placed between single-byte counts. Reading it
                // with the byte accessor would misalign everything that follows.
                result.RTKGPSTime = FrameAccessor.GetInt32Value(frame);
                result.TrackedRoverDiffL2SVCount = FrameAccessor.GetValue(frame);
                result.InitSVCount = FrameAccessor.GetValue(frame);
                result.InitCounter = FrameAccessor.GetValue(frame);
                result.SlipCounter = FrameAccessor.GetValue(frame);

                // One entry is read per satellite counted in TrackedDiffSVCount. For example, a
                // count of 6 consumes 6 bytes here before the state-specific block. A count of
                // zero gives an empty collection, not null.
                List<short> trackedSVList = new List<short>();
                for (int index = 0; index < result.TrackedDiffSVCount; ++index)
                {
                    // Each flag is read as a single byte and widened to short; only the low 8 bits
                    // are ever set.
                    trackedSVList.Add((short)FrameAccessor.GetValue(frame));
                }
                result.DiffTrackedSVFlags = new ReadOnlyCollection<short>(trackedSVList);

                // The per-state block follows the satellite flags, and its layout depends on
                // RTKState. Each case reads exactly the bytes for that state. An unmatched state
                // value reads nothing more and leaves StateData null.
                switch ((ExtendedRTKRoverState.RTKStateType)result.RTKState)
                {
                    case ExtendedRTKRoverState.RTKStateType.Disabled:
                        {
                            var state = new ExtendedRTKRoverState.RTKDisabledState();
                            state.Reason = FrameAccessor.GetValue(frame);
                            result.StateData = state;
                        }
                        break;
                    case ExtendedRTKRoverState.RTKStateType.NoPosition:
                        {
                            var state = new ExtendedRTKRoverState.RTKNoPositionState();
                            state.Reason = FrameAccessor.GetValue(frame);
                            result.StateData = state;
                        }
                        break;
                    case ExtendedRTKRoverState.RTKStateType.UnableToSearch:
                        {
                            var state = new ExtendedRTKRoverState.RTKUnableToSearchState();
                            state.Reason = FrameAccessor.GetValue(frame);
                            // This is the only two-byte field in this state, and it follows the
                            // one-byte reason.
                            state.TimeUntilSearch = FrameAccessor.GetInt16Value(frame);
                            result.StateData = state;
                        }
                        break;
                    case ExtendedRTKRoverState.RTKStateType.Searching:
                        {
                            var state = new ExtendedRTKRoverState.RTKSearchingState();
                            state.SearchType = FrameAccessor.GetValue(frame);
                            state.SearchWidth = FrameAccessor.GetValue(frame);
                            state.SearchSVCount = FrameAccessor.GetValue(frame);
                            state.SearchState = FrameAccessor.GetValue(frame);
                            result.StateData = state;
                        }
                        break;
                    case ExtendedRTKRoverState.RTKStateType.Propagating:
                        {
                            var state = new ExtendedRTKRoverState.RTKPropagatingState();
                            state.SearchType = FrameAccessor.GetValue(frame);
                            state.SearchSVCount = FrameAccessor.GetValue(frame);
                            state.PropagatingSVCount = FrameAccessor.GetValue(frame);
                            state.SearchWidth = FrameAccessor.GetValue(frame);
                            // The propagating block is read in this order: 4 bytes, then a short,
                            // 3 doubles, 3 shorts and a final byte. That totals 4 + 2 + 24 + 6 + 1
                            // = 37 bytes.
                            state.TimeToInitialise = FrameAccessor.GetInt16Value(frame);
                            state.SearchRatio = FrameAccessor.GetDoubleValue(frame);
                            state.RequiredSearchThreshold = FrameAccessor.GetDoubleValue(frame);
                            state.RMSBestCandidate = FrameAccessor.GetDoubleValue(frame);
                            state.AccumulatedPropagationEpochs = FrameAccessor.GetInt16Value(frame);
                            state.AccumulatedDegreesOfFreedom = FrameAccessor.GetInt16Value(frame);
                            state.SearchTime = FrameAccessor.GetInt16Value(frame);
                            state.EliminatedSVCount = FrameAccessor.GetValue(frame);
                            result.StateData = state;
                        }
                        break;
                    case ExtendedRTKRoverState.RTKStateType.Initialised:
                        {
                            var state = new ExtendedRTKRoverState.RTKInitialisedState();
                            state.LaneType = FrameAccessor.GetValue(frame);
                            state.NewSearchSVCount = FrameAccessor.GetValue(frame);
                            state.BackDataState = FrameAccessor.GetValue(frame);
                            // The three RMS and ratio values are 8-byte doubles following three
                            // single bytes, making 27 bytes in all.
                            state.CurrentRMS = FrameAccessor.GetDoubleValue(frame);
                            state.RMSAtInit = FrameAccessor.GetDoubleValue(frame);
                            state.RatioAtInit = FrameAccessor.GetDoubleValue(frame);
                            result.StateData = state;
                        }
                        break;
                }

                return result;
            }
            catch (Exception e)
            {
                Log.Instance<DCOLRTKStat>(this).Error(e.Message, e);
            }

            return null;
        }

        #endregion ProcessExtendedRTKRoverState

        #region ProcessRTKErrorReport

        /// <summary>
        /// The fixed layout is two bytes, two shorts and an int, 10 bytes in total. Returns null
        /// after logging if the read fails.
        /// </summary>
        private IReportData ProcessRTKErrorReport(IDCOLReceivedFrame frame)
        {
            try
            {
                RTKErrorReport result = new RTKErrorReport();

                result.Type = ReportType.RTKErrorReport;
                result.ErrorType = FrameAccessor.GetValue(frame);
                result.AdditionalErrorInfo = FrameAccessor.GetValue(frame);
                result.FullInitCounter = FrameAccessor.GetInt16Value(frame);
                result.FullSlipCounter = FrameAccessor.GetInt16Value(frame);
                result.GPSTime = FrameAccessor.GetInt32Value(frame);

                return result;
            }
            catch (Exception e)
            {
                Log.Instance<DCOLRTKStat>(this).Error(e.Message, e);
            }
            return null;
        }

        #endregion ProcessRTKErrorReport

        #region ProcessRTXCoordinateData

        /// <summary>
        /// Returns null after logging if the read fails.
        /// </summary>
        private IReportData ProcessRTXCoordinateData(IDCOLReceivedFrame frame)
        {
            try
            {
                RTXCoordinateData result = new RTXCoordinateData();

                result.Type = ReportType.RTXCoordinateData;
                result.FrameFlag = FrameAccessor.GetValue(frame);
                // Epoch is declared as a short but is read here with the single-byte accessor.
                // Only one byte of the frame is consumed before TectonicPlate.
                result.Epoch = FrameAccessor.GetValue(frame);
                result.TectonicPlate = FrameAccessor.GetValue(frame);
                // The three velocity components are consecutive 8-byte doubles, in X, Y, Z order.
                result.ecefVelocityX = FrameAccessor.GetDoubleValue(frame);
                result.ecefVelocityY = FrameAccessor.GetDoubleValue(frame);
                result.ecefVelocityZ = FrameAccessor.GetDoubleValue(frame);

                return result;
            }
            catch (Exception e)
            {
                Log.Instance<DCOLRTKStat>(this).Error(e.Message, e);
            }
            return null;
        }

        #endregion ProcessRTXCoordinateData
    }
}
