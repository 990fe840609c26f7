/*
 * Reads a GLL frame into latitude and longitude with their direction letters, a time value and a
 * status byte, using fields 1 to 6 in order. The object is marked valid with the frame timestamp
 * only if all six reads succeed. Otherwise the exception is logged, and the values parsed before
 * the failure remain. Clone makes a copy of every parsed value.
 */
using System;
using System.Globalization;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData {
  public sealed class NMEAGPGLL : NMEAReceivedDataBase {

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
    /// Returns the value read from field 5.
    /// </summary>
    public double UTCTimeOfWeek {
      get {
        return _utcTimeOfDay;
      }
    }

    public byte Status {
      get {
        return _status;
      }
    }

    public NMEAGPGLL(INMEAReceivedFrame frame) : base(frame) {
      // Field 0 is "$" plus the sentence ID.
      byte field = 1; // skip the talker

      try {
        CSVFrameAccessor.GetField(frame, field++, ref _latitude, NumberStyles.Float);
        CSVFrameAccessor.GetField(frame, field++, ref _latitudeDirection);
        CSVFrameAccessor.GetField(frame, field++, ref _longitude, NumberStyles.Float);
        CSVFrameAccessor.GetField(frame, field++, ref _longitudeDirection);
        CSVFrameAccessor.GetField(frame, field++, ref _utcTimeOfDay, NumberStyles.Float);
        // Status is the last field read.
        CSVFrameAccessor.GetField(frame, field++, ref _status);

        // Skipped if any read above throws.
        MarkValid(frame.Timestamp);
      } catch(Exception ex) {
        Log.Instance(this).Error(ex.Message, ex);
      }
    }

    public override object Clone() {
      return new NMEAGPGLL(this);
    }

    #region Private Methods

    /// <summary>
    /// Used by Clone to duplicate all six parsed values.
    /// </summary>
    private NMEAGPGLL(NMEAGPGLL other) : base(other) {
      if(null == other) {
        throw new ArgumentNullException("other");
      }

      _latitude = other._latitude;
      _latitudeDirection = other._latitudeDirection;
      _longitude = other._longitude;
      _longitudeDirection = other._longitudeDirection;
      _utcTimeOfDay = other._utcTimeOfDay;
      _status = other._status;
    }
    #endregion Private Methods
    private double _latitude;
    private byte _latitudeDirection;
    private double _longitude;
    private byte _longitudeDirection;
    private double _utcTimeOfDay;
    private byte _status;
  }
}
