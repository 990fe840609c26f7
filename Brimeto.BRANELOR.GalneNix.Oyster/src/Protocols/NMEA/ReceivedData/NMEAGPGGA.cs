/*
 * Turns a finished GGA frame into typed position-fix values by reading its comma-separated fields
 * in order through CSVFrameAccessor. A single running index starts at 1, skips two unit fields,
 * and ends at 14 with the station ID. The object is marked valid with the frame timestamp only
 * when every read succeeds. If any read throws, the exception is logged and the object stays
 * unmarked, with the fields read so far already filled in. Clone makes a copy of every parsed
 * value through a private copy constructor.
 */
using System;
using System.Globalization;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData {


  public sealed class NMEAGPGGA : NMEAReceivedDataBase {
    public double UTCTimeOfDay {
      get {
        // Returns the time field of the sentence, which was read from field 1.
        return _utcTimeOfWeek;
      }

    }

    public double Latitude {
      get {
        return _latitude;
      }
    }

    public byte LatitudeDirection {
      get {
        return _latitudeDirection;
      }
    }

    public double Longitude {
      get {
        return _longitude;
      }
    }

    public byte LongitudeDirection {
      get {
        return _longitudeDirection;
      }
    }

    /// <summary>
    /// Raw numeric fix-quality field; its values match the QualityIndicator entries.
    /// </summary>
    public byte Quality {
      get {
        return _quality;
      }
    }

    public byte UsedSVs {
      get {
        return _usedSVs;
      }
    }

    public double HDOP {
      get {
        return _hdop;
      }
    }

    public double Altitude {
      get {
        return _altitude;
      }
    }

    public double GeoidalSeperation {
      get {
        return _geoidalSeperation;
      }
    }

    public double DGPSAge {
      get {
        return _dgpsAge;
      }
    }

    public UInt16 DGPSStationID {
      get {
        return _dgpsStationID;
      }
    }

    public enum QualityIndicator {
      NoSolution = 0,
      GPS = 1,
      DGPS = 2,
      GPSPPS = 3,
      RTKFixed = 4,
      RTKFloat = 5,
      DeadReckoning = 6,
      ManualInput = 7,
      Simulator = 8
    }

    /// <summary>
    /// Only Time is used by the constructor. The other positions are produced by the running
    /// counter below, which does not follow this enum.
    /// </summary>
    public enum Fields {
      Talker = 0,
      Time,
      Latitude,
      Longitude,
      Quality,
      Satellites,
      HDOP,
      Altitude,
      Checksum = 8
    }

    public NMEAGPGGA(INMEAReceivedFrame frame) : base(frame) {
      // Field 0 holds "$" and the sentence ID, so parsing begins at 1.
      byte field = (byte)Fields.Time; // skip the talker

      try {
        // Each call reads the field at the current index and then advances it. A parse failure
        // throws and skips all later fields as well as MarkValid.
        CSVFrameAccessor.GetField(frame, field++, ref _utcTimeOfWeek, NumberStyles.Float);
        CSVFrameAccessor.GetField(frame, field++, ref _latitude, NumberStyles.Float);
        CSVFrameAccessor.GetField(frame, field++, ref _latitudeDirection);
        CSVFrameAccessor.GetField(frame, field++, ref _longitude, NumberStyles.Float);
        CSVFrameAccessor.GetField(frame, field++, ref _longitudeDirection);
        CSVFrameAccessor.GetField(frame, field++, ref _quality, NumberStyles.Integer);
        CSVFrameAccessor.GetField(frame, field++, ref _usedSVs, NumberStyles.Integer);
        CSVFrameAccessor.GetField(frame, field++, ref _hdop, NumberStyles.Float);
        CSVFrameAccessor.GetField(frame, field++, ref _altitude, NumberStyles.Float);
        // Field 10 is the altitude unit letter and is not stored.
        field++; // skip altitude units
        CSVFrameAccessor.GetField(frame, field++, ref _geoidalSeperation, NumberStyles.Float);
        // Field 12 is the unit letter for geoidal separation and is not stored.
        field++; // skip geoidal seperation units
        CSVFrameAccessor.GetField(frame, field++, ref _dgpsAge, NumberStyles.Float);
        CSVFrameAccessor.GetField(frame, field++, ref _dgpsStationID, NumberStyles.Integer);

        // Reached only when every field above parsed successfully.
        MarkValid(frame.Timestamp);
      } catch(Exception ex) {
        // The exception is swallowed here, so callers have to check validity rather than catch an
        // error.
        Log.Instance(this).Error(ex.Message, ex);
      }
    }

    public override object Clone() {
      return new NMEAGPGGA(this);
    }

    #region Private Members
    private NMEAGPGGA(NMEAGPGGA other) : base(other) {
      if(null == other) {
        throw new ArgumentNullException("other");
      }

      _utcTimeOfWeek = other._utcTimeOfWeek;
      _latitude = other._latitude;
      _latitudeDirection = other._latitudeDirection;
      _longitude = other._longitude;
      _longitudeDirection = other._longitudeDirection;
      _quality = other._quality;
      _usedSVs = other._usedSVs;
      _hdop = other._hdop;
      _altitude = other._altitude;
      _geoidalSeperation = other._geoidalSeperation;
      _dgpsAge = other._dgpsAge;
      _dgpsStationID = other._dgpsStationID;
    }

    #endregion Private Members
    private double _utcTimeOfWeek;
    private double _latitude;
    private byte _latitudeDirection;
    private double _longitude;
    private byte _longitudeDirection;
    private byte _quality;
    private byte _usedSVs;
    private double _hdop;
    private double _altitude;
    private double _geoidalSeperation;
    private double _dgpsAge;
    private UInt16 _dgpsStationID;
  }
}
