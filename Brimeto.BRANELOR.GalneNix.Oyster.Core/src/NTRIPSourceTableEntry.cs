namespace Brimeto.BRANELOR.GalneNix.Oyster.Core
{
	using System;
    using System.Globalization;
	using System.Linq;
    using Brimeto.BRANELOR.GalneNix.CoralReef;

    /// <summary>
    /// Represents an NTRIP source table entry.
    /// </summary>
    public class NTRIPSourceTableEntry : IEquatable<NTRIPSourceTableEntry>
    {
        /// <summary>
        /// Gets or sets mount point.
        /// </summary>
        public string MountPoint { get; set; }

        /// <summary>
        /// Gets or sets source ID.
        /// </summary>
        public string SourceID { get; set; }

        /// <summary>
        /// Gets or sets format.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets format details.
        /// </summary>
        public string FormatDetails { get; set; }

        /// <summary>
        /// Gets or sets carrier phase.
        /// </summary>
        public CarrierPhaseType CarrierPhase { get; set; }

        /// <summary>
        /// Gets or sets navigation systems.
        /// </summary>
        public string NavigationSystems { get; set; }

        /// <summary>
        /// Gets or sets network.
        /// </summary>
        public string Network { get; set; }

        /// <summary>
        /// Gets or sets country.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets latitude.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets longitude.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether position is required.
        /// </summary>
        public bool RequiresPosition { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether network solutions are used.
        /// </summary>
        public bool NetworkedSolutions { get; set; }

        /// <summary>
        /// Gets or sets generator.
        /// </summary>
        public string Generator { get; set; }

        /// <summary>
        /// Gets or sets compression algorithm.
        /// </summary>
        public string CompressionAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets authentication.
        /// </summary>
        public AuthenticationType Authentication { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether usage fee is required.
        /// </summary>
        public bool UsageFee { get; set; }

        /// <summary>
        /// Gets or sets bit rate.
        /// </summary>
        public int BitRate { get; set; }

        /// <summary>
        /// Gets or sets misc.
        /// </summary>
        public string Misc { get; set; }

        /// <summary>
        /// Gets or sets distance from another point in kilometers.
        /// </summary>
        public double DistanceKM { get; set; }

        /// <summary>
        /// Returns a string representation of an NTRIP source table entry.
        /// </summary>
        /// <returns>
        /// A string representation of an NTRIP source table entry.
        /// </returns>
        public override string ToString()
        {
            // This is the readable form for logs, not the semicolon format; see ToString(entry)
            // for that.
            return string.Format(
                CultureInfo.InvariantCulture,
                "[MountPoint: {0}, SourceID: {1}, Format: {2}, FormatDetails: {3}, CarrierPhase: {4}, NavigationSystems: {5}, Network: {6}, Country: {7}, Latitude: {8}, Longitude: {9}, RequiresPosition: {10}, NetworkedSolutions: {11}, Generator: {12}, CompressionAlgorithm: {13}, Authentication: {14}, UsageFee: {15}, BitRate: {16}, Misc: {17}, DistanceKM: {18}]",
                this.MountPoint ?? "(null)",
                this.SourceID ?? "(null)",
                this.Format ?? "(null)",
                this.FormatDetails ?? "(null)",
                this.CarrierPhase,
                this.NavigationSystems ?? "(null)",
                this.Network ?? "(null)",
                this.Country ?? "(null)",
                this.Latitude,
                this.Longitude,
                this.RequiresPosition,
                this.NetworkedSolutions,
                this.Generator ?? "(null)",
                this.CompressionAlgorithm ?? "(null)",
                this.Authentication,
                this.UsageFee,
                this.BitRate,
                this.Misc ?? "(null)",
                this.DistanceKM);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NTRIPSourceTableEntry"/> class.
        /// </summary>
        public NTRIPSourceTableEntry()
        {
            this.CarrierPhase = CarrierPhaseType.None;
            this.Latitude = 0.0;
            this.Longitude = 0.0;
            this.RequiresPosition = false;
            this.NetworkedSolutions = false;
            this.Authentication = AuthenticationType.None;
            this.UsageFee = false;
            this.BitRate = 0;
            // NaN marks an entry whose distance has not been computed, which is the case whenever
            // no position was given when parsing.
            this.DistanceKM = Double.NaN;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NTRIPSourceTableEntry"/> class.
        /// </summary>
        /// <param name="other">The other instance.</param>
        public NTRIPSourceTableEntry(NTRIPSourceTableEntry other)
        {
            // Every field is copied one for one, so the copy equals the source under Equals,
            // including a NaN DistanceKM. Other must not be null.
            this.MountPoint = other.MountPoint;
            this.SourceID = other.SourceID;
            this.Format = other.Format;
            this.FormatDetails = other.FormatDetails;
            this.CarrierPhase = other.CarrierPhase;
            this.NavigationSystems = other.NavigationSystems;
            this.Network = other.Network;
            this.Country = other.Country;
            this.Latitude = other.Latitude;
            this.Longitude = other.Longitude;
            this.RequiresPosition = other.RequiresPosition;
            this.NetworkedSolutions = other.NetworkedSolutions;
            this.Generator = other.Generator;
            this.CompressionAlgorithm = other.CompressionAlgorithm;
            this.Authentication = other.Authentication;
            this.UsageFee = other.UsageFee;
            this.BitRate = other.BitRate;
            this.Misc = other.Misc;
            this.DistanceKM = other.DistanceKM;
        }

        /// <summary>
        /// Clones an NTRIP source table entry.
        /// </summary>
        /// <returns>
        /// A cloned NTRIP source table entry.
        /// </returns>
        public NTRIPSourceTableEntry Clone()
        {
            // Produces a field-by-field copy through the copy constructor.
            return new NTRIPSourceTableEntry(this);
        }

        /// <summary>
        /// Returns a value indicating whether two instances are equal.
        /// </summary>
        /// <param name="first">The first instance.</param>
        /// <param name="second">The second instance.</param>
        /// <returns>
        /// A value indicating whether two instances are equal.
        /// </returns>
        public static bool operator ==(NTRIPSourceTableEntry first, NTRIPSourceTableEntry second)
        {
            // object.Equals handles null on either side and then calls the virtual Equals. Writing
            // first == second here would recurse into this operator.
            return object.Equals(first, second);
        }

        /// <summary>
        /// Returns a value indicating whether two instances are not equal.
        /// </summary>
        /// <param name="first">The first instance.</param>
        /// <param name="second">The second instance.</param>
        /// <returns>
        /// A value indicating whether two instances are not equal.
        /// </returns>
        public static bool operator !=(NTRIPSourceTableEntry first, NTRIPSourceTableEntry second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Determines whether this instance equals another object.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>
        ///   <language lang="cs">Pokud je předmětný objekt (<c>this</c> v jazyce C#, <c>Me</c> ve Visual Basic) roven objektu <c>other</c>, je vrácena hodnota <c>true</c>, pokud se objekty nerovnají, potom <c>false</c>.</language>
        /// </returns>
        public override bool Equals(object other)
        {
            return this.Equals(other as NTRIPSourceTableEntry);
        }

        /// <summary>
        /// Determines whether this instance equals another instance.
        /// </summary>
        /// <param name="other">The other instance.</param>
        /// <returns>
        ///   <language lang="cs">Pokud je předmětný objekt (<c>this</c> v jazyce C#, <c>Me</c> ve Visual Basic) roven objektu <c>other</c>, je vrácena hodnota <c>true</c>, pokud se objekty nerovnají, potom <c>false</c>.</language>
        /// </returns>
        public bool Equals(NTRIPSourceTableEntry other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // An instance of a derived type never equals a base instance, which keeps Equals
            // symmetric.
            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // String fields match ignoring case, and a null matches only a null. DistanceKM is
            // compared too, so the same line parsed against two different positions gives unequal
            // entries.
            return (
                StringComparer.InvariantCultureIgnoreCase.Equals(this.MountPoint, other.MountPoint) &&
                StringComparer.InvariantCultureIgnoreCase.Equals(this.SourceID, other.SourceID) &&
                StringComparer.InvariantCultureIgnoreCase.Equals(this.Format, other.Format) &&
                StringComparer.InvariantCultureIgnoreCase.Equals(this.FormatDetails, other.FormatDetails) &&
                this.CarrierPhase == other.CarrierPhase &&
                StringComparer.InvariantCultureIgnoreCase.Equals(this.NavigationSystems, other.NavigationSystems) &&
                StringComparer.InvariantCultureIgnoreCase.Equals(this.Network, other.Network) &&
                StringComparer.InvariantCultureIgnoreCase.Equals(this.Country, other.Country) &&
                this.Latitude == other.Latitude &&
                this.Longitude == other.Longitude &&
                this.RequiresPosition == other.RequiresPosition &&
                this.NetworkedSolutions == other.NetworkedSolutions &&
                StringComparer.InvariantCultureIgnoreCase.Equals(this.Generator, other.Generator) &&
                StringComparer.InvariantCultureIgnoreCase.Equals(this.CompressionAlgorithm, other.CompressionAlgorithm) &&
                this.Authentication == other.Authentication &&
                this.UsageFee == other.UsageFee &&
                this.BitRate == other.BitRate &&
                StringComparer.InvariantCultureIgnoreCase.Equals(this.Misc, other.Misc) &&
                ((Double.IsNaN(this.DistanceKM) && Double.IsNaN(other.DistanceKM)) || (this.DistanceKM == other.DistanceKM)));
        }

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        /// <returns>
        ///   <language lang="cs">Hash pro tento objekt.</language>
        /// </returns>
        public override int GetHashCode()
        {
            // Only MountPoint is hashed, using the same case-insensitive comparer as Equals, so
            // equal entries always hash alike. All entries with the same mount point share one
            // bucket.
            return this.MountPoint == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.MountPoint);
        }

        /// <summary>
        /// Converts an NTRIP source table entry to a string representation.
        /// </summary>
        /// <param name="entry">The NTRIP source table entry.</param>
        /// <returns>
        /// A string representation of an NTRIP source table entry.
        /// </returns>
        /// <remarks>
        /// The fields follow the format of an NTRIP source table entry, without the leading "STR" field.
        /// Note the extraneous trailing ';'.
        /// </remarks>
        public static string ToString(NTRIPSourceTableEntry entry)
        {
            // These defaults also cover enum values outside the three named cases, which fall
            // through both switches.
            string carrierPhase = "0";
            string authentication = "N";

            switch (entry.CarrierPhase)
            {
                case CarrierPhaseType.None: break;
                case CarrierPhaseType.SingleFrequency: carrierPhase = "1"; break;
                case CarrierPhaseType.DualFrequency: carrierPhase = "2"; break;
            }

            switch (entry.Authentication)
            {
                case AuthenticationType.None: break;
                case AuthenticationType.Basic: authentication = "B"; break;
                case AuthenticationType.Digest: authentication = "D"; break;
            }

            // Latitude and longitude keep two decimals, so 52.3749 is written as "52.37".
            // DistanceKM is not written. Null strings become empty fields, and parsing them back
            // gives "", which Equals does not match with null. The output has no "STR" tag and
            // ends with ';'.
            return
                entry.MountPoint + ";" +
                entry.SourceID + ";" +
                entry.Format + ";" +
                entry.FormatDetails + ";" +
                carrierPhase + ";" +
                entry.NavigationSystems + ";" +
                entry.Network + ";" +
                entry.Country + ";" +
                entry.Latitude.ToString("F2", CultureInfo.InvariantCulture) + ";" +
                entry.Longitude.ToString("F2", CultureInfo.InvariantCulture) + ";" +
                (entry.RequiresPosition ? "1" : "0") + ";" +
                (entry.NetworkedSolutions ? "1" : "0") + ";" +
                entry.Generator + ";" +
                entry.CompressionAlgorithm + ";" +
                authentication + ";" +
                (entry.UsageFee ? "Y" : "N") + ";" +
                entry.BitRate.ToString(CultureInfo.InvariantCulture) + ";" +
                entry.Misc + ";";
        }

        /// <summary>
        /// Converts an NTRIP source table entry from a string representation.
        /// </summary>
        /// <param name="fields">The string representation.</param>
        /// <returns>
        /// An NTRIP source table entry converted from a string representation.
        /// </returns>
        /// <remarks>
        /// The fields follow the format of an NTRIP source table entry; a leading "STR" field is skipped.
        /// </remarks>
        public static NTRIPSourceTableEntry FromString(string[] fields)
        {
            // No position is given, so DistanceKM stays NaN.
            return FromString(fields, false, Double.NaN, Double.NaN);
        }

        /// <summary>
        /// Converts an NTRIP source table entry from a string representation.
        /// </summary>
        /// <param name="value">The string representation, each of whose fields is delimited by a semi-colon.</param>
        /// <returns>
        /// An NTRIP source table entry converted from a string representation.
        /// </returns>
        /// <remarks>
        /// The fields follow the format of an NTRIP source table entry; a leading "STR" field is skipped.
        /// </remarks>
        public static NTRIPSourceTableEntry FromString(string value)
        {
            // An empty or null line returns null without logging, unlike a malformed one.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            return FromString(value.Split(';'), false, Double.NaN, Double.NaN);
        }

        /// <summary>
        /// Converts an NTRIP source table entry from a string representation.
        /// </summary>
        /// <param name="fields">The string representation.</param>
        /// <param name="latitudeRadians">The latitude in radians.</param>
        /// <param name="longitudeRadians">The longitude in radians.</param>
        /// <returns>
        /// An NTRIP source table entry converted from a string representation.
        /// </returns>
        /// <remarks>
        /// The fields follow the format of an NTRIP source table entry; a leading "STR" field is skipped.
        /// </remarks>
        public static NTRIPSourceTableEntry FromString(string[] fields, double latitudeRadians, double longitudeRadians)
        {
            // The position is given in radians, whereas the entry's own latitude and longitude are
            // in degrees.
            return FromString(fields, true, latitudeRadians, longitudeRadians);
        }

        /// <summary>
        /// Converts an NTRIP source table entry from a string representation.
        /// </summary>
        /// <param name="value">The string representation, each of whose fields is delimited by a semi-colon.</param>
        /// <param name="latitudeRadians">The latitude in radians.</param>
        /// <param name="longitudeRadians">The longitude in radians.</param>
        /// <returns>
        /// An NTRIP source table entry converted from a string representation.
        /// </returns>
        /// <remarks>
        /// The fields follow the format of an NTRIP source table entry; a leading "STR" field is skipped.
        /// </remarks>
        public static NTRIPSourceTableEntry FromString(string value, double latitudeRadians, double longitudeRadians)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            return FromString(value.Split(';'), true, latitudeRadians, longitudeRadians);
        }

        /// <summary>
        /// Converts an NTRIP source table entry from a string representation.
        /// </summary>
        /// <param name="fields">The string representation of an NTRIP source table entry.</param>
        /// <param name="positionValid">A value indicating whether the position, latitude and longitude, is valid.</param>
        /// <param name="latitudeRadians">The latitude in radians.</param>
        /// <param name="longitudeRadians">The longitude in radians.</param>
        /// <returns>
        /// An NTRIP source table entry converted from a string representation.
        /// </returns>
        /// <remarks>
        /// The fields follow the format of an NTRIP source table entry; a leading "STR" field is skipped.
        /// </remarks>
        private static NTRIPSourceTableEntry FromString(string[] fields, bool positionValid, double latitudeRadians, double longitudeRadians)
        {
            // Only a null or empty array yields null. A short array throws from the parsing below.
            if (fields == null || fields.Length == 0)
            {
                return null;
            }

            NTRIPSourceTableEntry entry = null;

            try
            {
                // Created before any field is read, so the instance passed to the logger is not
                // null when parsing fails.
                entry = new NTRIPSourceTableEntry();

                int index = -1;

                // A leading "STR" tag is optional, is trimmed and is matched ignoring case. Index
                // starts at -1 so that each ++index reads the next field: without the tag the
                // mount point is fields[0], with it fields[1].
                if (fields[0].Trim().Equals("str", StringComparison.InvariantCultureIgnoreCase))
                {
                    index++;
                }

                entry = new NTRIPSourceTableEntry();
                entry.MountPoint = fields[++index];
                entry.SourceID = fields[++index];
                entry.Format = fields[++index];
                entry.FormatDetails = fields[++index];
                // The number is cast without a range check, so "7" gives an undefined
                // CarrierPhaseType. ToString(entry) then writes such a value back as "0".
                entry.CarrierPhase = (CarrierPhaseType)int.Parse(fields[++index], CultureInfo.InvariantCulture);
                entry.NavigationSystems = fields[++index];
                entry.Network = fields[++index];
                entry.Country = fields[++index];
                // Parsed as float and then widened to double, so "52.37" is stored as about
                // 52.369998931884766. Equals compares these widened values exactly.
                entry.Latitude = float.Parse(fields[++index], CultureInfo.InvariantCulture);
                entry.Longitude = float.Parse(fields[++index], CultureInfo.InvariantCulture);
                // Only the number 1 counts as true: "2" reads as false, and a non-numeric value
                // throws.
                entry.RequiresPosition = int.Parse(fields[++index], CultureInfo.InvariantCulture) == 1;
                entry.NetworkedSolutions = int.Parse(fields[++index], CultureInfo.InvariantCulture) == 1;
                entry.Generator = fields[++index];
                entry.CompressionAlgorithm = fields[++index];

                // Letters other than n, b or d leave Authentication at the None set by the
                // constructor, with no error.
                switch (fields[++index].Trim().ToLower(CultureInfo.InvariantCulture))
                {
                    case "n": entry.Authentication = AuthenticationType.None; break;
                    case "b": entry.Authentication = AuthenticationType.Basic; break;
                    case "d": entry.Authentication = AuthenticationType.Digest; break;
                }

                // Unlike the authentication field, this one is not trimmed, so " Y" reads as no
                // fee.
                entry.UsageFee = fields[++index].Equals("Y", StringComparison.InvariantCultureIgnoreCase);
                entry.BitRate = int.Parse(fields[++index], CultureInfo.InvariantCulture);
                // Fields past Misc are ignored. This lets the trailing ';' written by
                // ToString(entry) split into an extra empty field without harm. A Misc value that
                // itself held ';' comes back with only its first part.
                entry.Misc = fields[++index];
                
                if (positionValid)
                {
                    // The entry's degrees are converted to radians to match the caller's position.
                    // For example, 45.0 * PI / 180 = 0.7854.
                    entry.DistanceKM = DistanceConverter.FromPositionKM(latitudeRadians, longitudeRadians, entry.Latitude * Math.PI / 180.0, entry.Longitude * Math.PI / 180.0);
                }
            }
            catch (Exception ex)
            {
                // Any parse failure is logged and then rethrown, so callers get the exception
                // rather than null. A missing field raises IndexOutOfRangeException and a
                // non-numeric field raises FormatException.
                Log.Instance<NTRIPSourceTableEntry>(entry).Error(ex.Message, ex);
                throw;
            }

            return entry;
        }

        /// <summary>
        /// Represents an NTRIP authentication type.
        /// </summary>
        public enum AuthenticationType
        {
            /// <summary>
            /// No authentication.
            /// </summary>
            None,

            /// <summary>
            /// Basic authentication.
            /// </summary>
            Basic,

            /// <summary>
            /// Digest authentication.
            /// </summary>
            Digest
        }

        /// <summary>
        /// Represents an NTRIP carrier phase type.
        /// </summary>
        public enum CarrierPhaseType
        {
            /// <summary>
            /// No carrier phase.
            /// </summary>
            None,

            /// <summary>
            /// Single frequency.
            /// </summary>
            /// <list type="bullet">
            /// <item>GPS:        L1</item>
            /// <item>GLONASS:    G1</item>
            /// <item>Galileo:    E1</item>
            /// <item>Compass:    B1</item>
            /// </list>
            SingleFrequency,

            /// <summary>
            /// Dual frequency.
            /// </summary>
            /// <list type="bullet">
            /// <item>GPS:        L1, L2</item>
            /// <item>GLONASS:    G1, G2</item>
            /// <item>Galileo:    E1, E5b or E1, E5a</item>
            /// <item>Compass:    B1, B2</item>
            /// </list>
            DualFrequency
        }
   }
}
