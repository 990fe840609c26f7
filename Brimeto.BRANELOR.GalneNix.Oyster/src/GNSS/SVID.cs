using System.Collections.Generic;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// Uniquely identifies a GNSS SV
    /// </summary>
    public class SVID : IEquatable<SVID>
    {
        #region Properties

        /// <summary>
        /// PRN number of the SV
        /// </summary>
        public byte PRN { get; set; }

        /// <summary>
        /// GNSS system the SV belongs to
        /// </summary>
        public GNSSType System { get; set; }

        /// <summary>
        /// True if this SVID describes a valid SV
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Not a pure read: an SVID whose public setters left it out of range is reset to
                // PRN 0 and Invalid, and a GLONASS PRN of 60 is rewritten to 9.
                return Validate(this);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor. Instantiates an invalid SVID object.
        /// </summary>
        public SVID()
        {
            // PRN 0 with Invalid is the one pair Validate rejects at once.
            PRN = 0;
            System = GNSSType.Invalid;
        }

        /// <summary>
        /// Create an SVID object directly, for the GPS system.
        /// </summary>
        /// <param name="prn"></param>
        /// <exception cref="NotSupportedException">thrown if parameters do not describe a valid SVID</exception>
        public SVID(byte prn)
        {
            PRN = prn;
            System = GNSSType.GPS;
            // Validate may throw only after the fields are set; a PRN outside 1..32 throws
            // NotSupportedException.
            if (!Validate(this))
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Create SVID object directly.
        /// </summary>
        /// <param name="prn"></param>
        /// <param name="system"></param>
        /// <exception cref="NotSupportedException">thrown if parameters do not describe a valid SVID</exception>
        public SVID(byte prn, GNSSType system)
        {
            PRN = prn;
            System = system;
            if (!Validate(this))
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Create an SVID object from another one
        /// </summary>
        /// <exception cref="NotSupportedException">thrown if parameters do not describe a valid SVID</exception>
        public SVID(SVID other)
        {
            // A null other throws NullReferenceException, and reading IsValid may normalize other
            // in place before it is copied.
            if (!other.IsValid)
            {
                throw new NotSupportedException();
            }
            PRN = other.PRN;
            System = other.System;
            if (!Validate(this))
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region Operator overloads
        public static bool operator ==(SVID first, SVID second)
        {
            // The static object.Equals returns true for two nulls and false for one null before
            // calling the override, so neither operand may be null-dereferenced here.
            return Equals(first, second);
        }

        public static bool operator !=(SVID first, SVID second)
        {
            return !(first == second);
        }
        #endregion

        #region IEquatable

        /// <summary>
        /// Overriding from base class
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true if SVIDs are identical</returns>
        public override bool Equals(object other)
        {
            return Equals(other as SVID);
        }

        /// <summary>
        /// Matches one SVID object with another
        /// </summary>
        /// <param name="other">Object to compare it to</param>
        /// <returns>true if SVIDs are identical</returns>
        public bool Equals(SVID other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Optimization for a common success case.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // If run-time types are not exactly the same, return false.
            if (this.GetType() != other.GetType()) 
            {
                return false;
            }

            return PRN == other.PRN && System == other.System;
        }

        public override int GetHashCode()
        {
            // The PRN sits in bits 8..15 and the system in the low byte, so SVIDs equal by PRN and
            // system hash alike.
            return PRN << 8 | (byte)System;
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns true if this SVID also relates to an SBAS
        /// </summary>
        /// <returns>True if SVID also relates to an SBAS/WAAS</returns>
        public static bool IsSBASID(SVID svID)
        {
            // QZSS satellites count as SBAS too, so GetSBASSystem can look up 193.
            if (svID.IsValid &&
                (svID.System == GNSSType.SBAS ||
                 svID.System == GNSSType.QZSS))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the SBAS system that this SVID relates to
        /// Returns WAASType.Invalid if it doesn't relate to one
        /// Don't call if you don't know whether it relates to SBAS or not, first check with IsSBASID
        /// </summary>
        /// <returns>WAAS system as per GNSSTypes</returns>
        public static SBASType GetSBASSystem(SVID id)
        {

            if (IsSBASID(id))
            {
                SBASType sbasType;
                // A valid SBAS or QZSS PRN with no table entry yields SBASType.Invalid.
                return sbasSystems.TryGetValue(id.PRN, out sbasType) ? sbasType : SBASType.Invalid;
            }
            else
            {
                return SBASType.Invalid;
            }
        }
        /// <summary>
        /// Builds a GPS specific SVID from GNSS PRN number reported by NMEA, BINR, and ION. 
        /// See GNSS PRN ranges below to determine which GNSS type the prn number corresponds to and what the value of prn.
        /// 
        /// The structure looks like:
        /// 
        /// GPS      1- 32       =  1- 32
        /// SBAS     120-138     =  120-138
        /// Galileo  Not Defined
        /// BeiDou   Not Defined
        /// IMES     Not Defined
        /// QZSS     193-197     =  193-197
        /// GLONASS  52-75       =  1-24
        /// 
        /// </summary>
        /// <param name="prn">Incoming prn from GNSS system</param>
        /// <returns>SVID</returns>
        public static SVID GetFromGNSSPRN(byte prn)
        {
            // Fields are set directly without Validate, and 0 or any unlisted number returns the
            // invalid default (PRN 0, Invalid).
            var output = new SVID();
            if (0 == prn)
            {
                return output;
            }
            else if (1 <= prn && 32 >= prn)
            {
                output.PRN = prn;
                output.System = GNSSType.GPS;
            }
            else if (52 <= prn && 75 >= prn)
            {
                // 52..75 becomes 1..24, e.g. 60 becomes 9.
                output.PRN = (byte)(prn - (byte)51);
                output.System = GNSSType.GLONASS;
            }
            else if (120 <= prn && 138 >= prn)
            {
                output.PRN = prn;
                output.System = GNSSType.SBAS;
            }
            else if (193 <= prn && 197 >= prn)
            {
                output.PRN = prn;
                output.System = GNSSType.QZSS;
            }
            return output;
        }

        /// <summary>
        /// Builds a GPS specific SVID from incoming NMEA Sat prn number
        /// 
        /// The structure looks like:
        /// 
        /// GPS  1-32 = 1-32
        /// SBAS 34-64  = 120-150  
        /// GLONASS 65-88 = 1-24
        /// 
        /// </summary>
        /// <param name="prn">Incoming prn from NMEA message</param>
        /// <returns>SVID</returns>
        public static SVID GetFromNMEAPRN(byte prn)
        {

            if (1 <= prn && 32 >= prn)
            {
                return new SVID(prn, GNSSType.GPS);
            }
            //Shift it to by the difference to get from NMEA definition to UBX so the types(SBAS, GLONASS) are corrected. 
            else if (34 <= prn && 64 >= prn)
            {
                // NMEA 34 maps to SBAS 120 and NMEA 64 to SBAS 150.
                return new SVID((byte)(prn + 86), GNSSType.SBAS);
            }
            else if (65 <= prn && 88 >= prn)
            {
                // NMEA 65..88 becomes GLONASS 1..24, e.g. 70 becomes 6.
                return new SVID((byte)(prn - 64), GNSSType.GLONASS);
            }
            else
            {
                return new SVID();
            }
        }

        /// <summary>
        /// Builds a GPS specific SVID from incoming UBX Sat prn number
        /// 
        /// The structure looks like:
        /// 
        /// GPS  1-32 = 1-32
        /// SBAS 120-138  all equal
        /// GLONASS 65-88 = 1-24
        /// QZSS 193-197  all equal
        /// 
        /// </summary>
        /// <param name="prn">Incoming prn from UBX message</param>
        /// <returns>SVID</returns>
        public static SVID GetFromUBXPRN(byte prn)
        {
            if (1 <= prn && 32 >= prn)
            {
                return new SVID(prn, GNSSType.GPS);
            }
            else if (120 <= prn && 138 >= prn)
            {
                return new SVID(prn, GNSSType.SBAS);
            }
            else if (65 <= prn && 88 >= prn)
            {
                return new SVID((byte)(prn - 64), GNSSType.GLONASS);
            }
            else if (193 <= prn && 197 >= prn)     // [193,197]
            {
                // Passes 1..5, e.g. 195 becomes 3, and Validate shifts it back, so the stored PRN
                // is still 195.
                return new SVID((byte)(prn- 192), GNSSType.QZSS);
            }
            else
            {
                return new SVID();
            }
        }

        /// <summary>
        /// Creates an SVID structure from an int. See GetHashCode for details on format.
        /// </summary>
        /// <param name="hashCode"></param>
        /// <returns></returns>
        public static SVID GetFromHashCode(int hashCode)
        {
            return new SVID((byte)((hashCode & 0xff00) >> 8), (GNSSType)(hashCode & 0xff));
        }

        /// <summary>
        /// Get PRN based on Oyster UI Prefix
        /// </summary>
        /// <param name="svID"></param>
        /// <returns>UBX PRN Number</returns>
        public static byte GetDisplayPRN(SVID svID)
        {
            switch (svID.System)
            {
                case GNSSType.GPS:
                case GNSSType.SBAS:
                case GNSSType.GLONASS:
                case GNSSType.Galileo:
                case GNSSType.BeiDou:
                    return svID.PRN;
                case GNSSType.QZSS:
                    // Turns the stored 193..197 back into the displayed 1..5.
                    return (byte)(svID.PRN - 192);
                default:
                    // OmniSTAR and Invalid have no display number and throw NotSupportedException.
                    throw new NotSupportedException();
            }
        }

        public static uint GetBitmap(SVID svID)
        {
            // The check comes first so the subtractions below cannot wrap: a valid PRN is never
            // below its base.
            if (!svID.IsValid)
            {
                throw new NotSupportedException();
            }
            // Yields a zero-based bit index: SBAS 120 gives 0, QZSS 193 gives 0, GPS 32 gives 31,
            // GLONASS 24 gives 23.
            switch (svID.System)
            {
                case GNSSType.SBAS:
                    return svID.PRN - 120u;
                case GNSSType.QZSS:
                    return svID.PRN - 193u;
                case GNSSType.Invalid:
                    throw new NotSupportedException();
                default:
                    return svID.PRN - 1u;
            }
        }

        /// <summary>
        /// Returns the name of the specified system
        /// </summary>
        /// <param name="system"></param>
        /// <returns></returns>
        public static string GetName(GNSSType system)
        {
            var name = string.Empty;
            // The whole table is scanned and the last matching entry wins; a system with no entry
            // yields an empty string.
            foreach (GNSSSystemMapping mapping in mappings)
            {
                if (mapping.System == system)
                {
                    name = mapping.Name;
                }
            }
            return name;
        }

        /// <summary>
        /// Returns the prefix used for satellite ID for a particular GNSS system
        /// </summary>
        /// <param name="system"></param>
        /// <returns></returns>
        public static string GetPrefix(GNSSType system)
        {
            var prefix = string.Empty;
            foreach (GNSSSystemMapping mapping in mappings)
            {
                if (mapping.System == system)
                {
                    prefix = mapping.Prefix;
                }
            }
            return prefix;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Checks a SVID, corrects it if possible, and invalidates it if not.
        /// </summary>
        /// <param name="svID"></param>
        /// <returns></returns>
        private bool Validate(SVID svID)
        {
            // Validate writes back into svID: an out-of-range PRN resets it to 0 and Invalid, and
            // GLONASS and QZSS raw numbers are rewritten, so every IsValid read can change the
            // object.
            if (svID.PRN == 0 && svID.System == GNSSType.Invalid)
            {
                return false;
            }

            switch (svID.System)
            {
                case GNSSType.GPS:
                    if (1 > svID.PRN || 32 < svID.PRN)
                    {
                        svID.PRN = 0;
                        svID.System = GNSSType.Invalid;
                    }
                    break;
                case GNSSType.SBAS:
                    if (120 > svID.PRN || 150 < svID.PRN)
                    {
                        svID.PRN = 0;
                        svID.System = GNSSType.Invalid;
                    }
                    break;
                case GNSSType.GLONASS:
                    // Accepts a raw GLONASS number in 52..76 and shifts it down by 51, e.g. 60
                    // becomes 9; the result must then lie in 1..24.
                    if (76 >= svID.PRN && 52 <= svID.PRN)
                    {
                        svID.PRN = (byte)(svID.PRN - 51);
                    }
                    if (1 > svID.PRN || 24 < svID.PRN)
                    {
                        svID.PRN = 0;
                        svID.System = GNSSType.Invalid;
                    }
                    break;
                case GNSSType.Galileo:
                    if (1 > svID.PRN || 52 < svID.PRN)
                    {
                        svID.PRN = 0;
                        svID.System = GNSSType.Invalid;
                    }
                    break;
                case GNSSType.QZSS:
                    // QZSS is stored as 193..197; a short number 1..5 is shifted up by 192, e.g. 3
                    // becomes 195.
                    if (1 <= svID.PRN && 5 >= svID.PRN)
                    {
                        svID.PRN = (byte)(svID.PRN + 192);
                    }
                    if (193 > svID.PRN || 197 < svID.PRN)
                    {
                        svID.PRN = 0;
                        svID.System = GNSSType.Invalid;
                    }
                    break;
                case GNSSType.BeiDou:
                    if (1 > svID.PRN || 37 < svID.PRN)
                    {
                        svID.PRN = 0;
                        svID.System = GNSSType.Invalid;
                    }
                    break;
                case GNSSType.OmniSTAR:
                    if (1 > svID.PRN || 37 < svID.PRN)
                    {
                        svID.PRN = 0;
                        svID.System = GNSSType.Invalid;
                    }
                    break;
                case GNSSType.Invalid:
                    break;
            }

            // Also rejects any system that was left at Invalid with a nonzero PRN.
            if (svID.PRN == 0 || svID.System == GNSSType.Invalid)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Members

        class GNSSSystemMapping
        {
            public GNSSType System;
            public string Name;
            public string Prefix;
        }

        /// <summary>
        /// GetName and GetPrefix read this table; a system added to GNSSType needs an entry here or
        /// it gets an empty name and prefix.
        /// </summary>
        static GNSSSystemMapping[] mappings =
        {
            new GNSSSystemMapping{System = GNSSType.Invalid,   Name = "Invalid",  Prefix = " "},
            new GNSSSystemMapping{System = GNSSType.GPS,       Name = "GPS",      Prefix = "G"},
            new GNSSSystemMapping{System = GNSSType.SBAS,      Name = "SBAS",     Prefix = "S"},
            new GNSSSystemMapping{System = GNSSType.GLONASS,   Name = "GLONASS",  Prefix = "R"},
            new GNSSSystemMapping{System = GNSSType.Galileo,   Name = "Galileo",  Prefix = "E"},
            new GNSSSystemMapping{System = GNSSType.QZSS,      Name = "QZSS",     Prefix = "J"},
            new GNSSSystemMapping{System = GNSSType.BeiDou,    Name = "BeiDou",   Prefix = "C"},
            new GNSSSystemMapping{System = GNSSType.OmniSTAR,  Name = "OmniSTAR", Prefix = "O"},
        };

        /// <summary>
        /// Maps GNSS IDs to SBAS IDs.
        /// </summary>
        static Dictionary<byte, SBASType> sbasSystems = new Dictionary<byte, SBASType>()
        {
            { 133, SBASType.WAAS },
            { 135, SBASType.WAAS },
            { 138, SBASType.WAAS },
            { 120, SBASType.EGNOS },
            { 124, SBASType.EGNOS },
            { 126, SBASType.EGNOS },
            { 129, SBASType.MSAS },
            { 137, SBASType.MSAS },
            { 127, SBASType.GAGAN },
            { 128, SBASType.GAGAN },
            { 125, SBASType.SDCM },
            { 140, SBASType.SDCM },
            { 141, SBASType.SDCM },
            { 193, SBASType.QZSS }
        };
        #endregion
    }
}
