namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
  using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
  /// <summary>
  /// Describes how a position solution was corrected; CEARules reads Solution, Engine and
  /// RTXPositionType from it.
  /// </summary>
  public sealed class Augmentation
  {
    public enum SolutionType : byte
    {
      /// <summary>
      /// The numeric values are kept explicit, as they are presumably matched against values
      /// carried in received data.
      /// </summary>
      Uncorrected = 0,
      Unknown = 1,
      CodeCorrected = 2,
      CarrierFloat = 3,
      CarrierFixed = 4,

      // Names the GSOF and NMEA factories use for the same values.
      Autonomous = Uncorrected,
      Normal = Uncorrected,
      DGPS = CodeCorrected,
      RTKFloat = CarrierFloat,
      WideLaneFloat = CarrierFloat,
      MeSolution = CarrierFloat,
      RTKFixed = CarrierFixed
    }

    public enum EngineType : byte
    {
      None = 0x00,
      Unknown = 0x01,
      RTX = 0x02,
      SBAS = 0x03,
      OmniSTAR = 0x04,
      RTK = 0x05,
      WARTK = 0x06,

      // Names the GSOF and NMEA factories use for the same values.
      Autonomous = None,
      Software = Unknown,
      Actual = RTK,
      Dual = RTK,
      WideArea = WARTK
    }

    public enum SourceType : byte
    {
      None = 0x00,
      Unknown = 0x01,
      SBAS = 0x02,
      Internet = 0x03,
      OmniSTAR = 0x04,

      // Names the GSOF and NMEA factories use for the same values.
      NoSource = None,
      FullyVisible = None,
      NTRIP = Internet,
      CSI = OmniSTAR,
      CMR = Unknown,
      RadioBeacon = Unknown
    }

    public enum OccupationType : byte
    {
      None = 0x00,
      Unknown = 0x01,
      Static = 0x02,
      Kinematic = 0x03,

      // Names the GSOF and NMEA factories use for the same values.
      Spot = Unknown,
      Moving = Kinematic,
      Continuous = Kinematic
    }

    /// <summary>
    /// A flags enum: L1 | L2 = 0x03 means both bands are in use, and Unknown sits in the high bit
    /// apart from the band bits.
    /// </summary>
    [System.Flags]
    public enum FrequencyType : byte
    {
      None = 0x00,
      L1 = 0x01,
      L2 = 0x02,
      Unknown = 0x80,

      // Names the GSOF and NMEA factories use for the same values.
      L1L2 = L1 | L2,
      Free = Unknown
    }

    public Augmentation.SolutionType Solution
    {
      get;
      set;
    }

    public Augmentation.EngineType Engine
    {
      get;
      set;
    }

    public Augmentation.SourceType Source
    {
      get;
      set;
    }

    public Augmentation.OccupationType Occupation
    {
      get;
      set;
    }

    public Augmentation.FrequencyType Frequency
    {
      get;
      set;
    }

    public RTXType RTXPositionType
    {
      get;
      set;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="solution">Solution being applied.</param>
    /// <param name="engine">Application engine.</param>
    /// <param name="source">Application source.</param>
    /// <param name="occupation">Type of occupation.</param>
    /// <param name="frequency">Frequency bands being used for appliction.</param>
    /// <param name="rtxPositionType">Type of RTX.</param>
    public Augmentation(Augmentation.SolutionType solution, Augmentation.EngineType engine, Augmentation.SourceType source, Augmentation.OccupationType occupation,
      Augmentation.FrequencyType frequency, RTXType rtxPositionType)
    {
      this.Solution = solution;
      this.Engine = engine;
      this.Source = source;
      this.Occupation = occupation;
      this.Frequency = frequency;
      this.RTXPositionType = rtxPositionType;
    }

    /// <summary>
    /// Clone via copy constructor.
    /// </summary>
    public Augmentation(Augmentation other)
    {
      // A null argument throws NullReferenceException here, not ArgumentNullException.
      this.Solution = other.Solution;
      this.Engine = other.Engine;
      this.Source = other.Source;
      this.Occupation = other.Occupation;
      this.Frequency = other.Frequency;
      this.RTXPositionType = other.RTXPositionType;
    }
  }
}
