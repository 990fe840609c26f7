/*
 * Encodes a command that carries positioning settings. The constructor takes twelve values, and
 * BuildFrame writes them in the same order the fields are declared. The nested enums give bit
 * values for the two flag bytes and codes for the position type and user height bytes. The fields
 * themselves are stored and written as raw numbers without range checks. Clone copies every
 * setting through a private copy constructor.
 */
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    public sealed class DCOLSetIdle : DCOLSendDataBase
    {
        /// <summary>
        /// The bits fit in one byte and are ORed into _calculationFlags1: IonoFreeBit |
        /// MSLHeightBit gives 0x06. The enum has no [Flags] attribute, so ToString on a combined
        /// value prints the number, not the names.
        /// </summary>
        public enum CalculationFlags1
        {
            Best3_4SatsOnlyBit              = 0x01,
            IonoFreeBit                     = 0x02,
            MSLHeightBit                    = 0x04,
            SmoothPseudoRangesBit           = 0x08,
            NoWeightingBit                  = 0x10,
            ApplyEvenIfSurvey               = 0x20,
            ApplyToCurrentSurvey            = 0x40,
            DisableEverestMultipathRejection= 0x80,
        }

        public enum CalculationFlags2
        {
            EnableCarrierPhaseSmoothing     = 0x01,
        }

        /// <summary>
        /// The values are implicit and start at zero: Position3D2D is 0, Position3DOnly 1 and
        /// Position2DOnly 2.
        /// </summary>
        public enum PositionType
        {
            Position3D2D,
            Position3DOnly,
            Position2DOnly,
        }

        /// <summary>
        /// The implicit values run from DoNotUseValue = 0 to UseValueAsMSL = 2.
        /// </summary>
        public enum UserHeight
        {
            DoNotUseValue,
            UseValueAsWGS84,
            UseValueAsMSL,
        }

        private ushort  _epochInterval;
        private byte    _elevationMask;
        private byte    _positionType;
        private byte    _calculationFlags1;
        private byte    _pdopMask;
        private byte    _calculationFlags2;
        private byte    _userHeight;
        /// <summary>
        /// This is the only double in the payload; it binds to the double overload of Add.
        /// </summary>
        private double  _referenceHeight;
        /// <summary>
        /// There is one short per constellation. The constructor takes them positionally, so
        /// swapping two arguments silently swaps the ages in the frame.
        /// </summary>
        private short   _dgpsCorrAgeForGPS;
        private short   _dgpsCorrAgeForGLONASS;
        private short   _dgpsCorrAgeForGalileo;
        private short   _dgpsCorrAgeForBeiDou;

        public DCOLSetIdle(ushort epochInterval,
                           byte elevationMask, byte positionType, byte calculationFlags1,
                           byte pdopMask, byte calculationFlags2, byte userHeight,
                           double referenceHeight,
                           short dgpsCorrAgeForGPS,    short dgpsCorrAgeForGLONASS,
                           short dgpsCorrAgeForGalileo, short dgpsCorrAgeForBeiDou 
            ) : base(DCOLSendDataID.SetIdle)
        {
            _epochInterval          = epochInterval;
            _elevationMask          = elevationMask;
            _positionType           = positionType;
            _calculationFlags1      = calculationFlags1;
            _pdopMask               = pdopMask;
            _calculationFlags2      = calculationFlags2;
            _userHeight             = userHeight;
            _referenceHeight        = referenceHeight;
            _dgpsCorrAgeForGPS      = dgpsCorrAgeForGPS;
            _dgpsCorrAgeForGLONASS  = dgpsCorrAgeForGLONASS;
            _dgpsCorrAgeForGalileo  = dgpsCorrAgeForGalileo;
            _dgpsCorrAgeForBeiDou   = dgpsCorrAgeForBeiDou;
       }

        /// <summary>
        /// The call order fixes the byte layout. The first value is a ushort and the rest follow
        /// field by field, so any change here shifts every later value.
        /// </summary>
        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            FrameAccessor.Add(frame, _epochInterval);
            FrameAccessor.Add(frame, _elevationMask);
            FrameAccessor.Add(frame, _positionType);
            FrameAccessor.Add(frame, _calculationFlags1);
            FrameAccessor.Add(frame, _pdopMask);
            FrameAccessor.Add(frame, _calculationFlags2);
            FrameAccessor.Add(frame, _userHeight);
            // Each Add call is chosen by the field's static type: ushort, byte, double and short
            // each go to their own overload.
            FrameAccessor.Add(frame, _referenceHeight);
            // The four correction ages always go in the order GPS, GLONASS, Galileo, BeiDou.
            FrameAccessor.Add(frame, _dgpsCorrAgeForGPS);
            FrameAccessor.Add(frame, _dgpsCorrAgeForGLONASS);
            FrameAccessor.Add(frame, _dgpsCorrAgeForGalileo);
            FrameAccessor.Add(frame, _dgpsCorrAgeForBeiDou);
        }

        /// <summary>
        /// Every field is a value type, so the copy is independent of the source.
        /// </summary>
        private DCOLSetIdle(DCOLSetIdle other) : base(other)
        {
            _epochInterval          = other._epochInterval;
            _elevationMask          = other._elevationMask;
            _positionType           = other._positionType;
            _calculationFlags1      = other._calculationFlags1;
            _pdopMask               = other._pdopMask;
            _calculationFlags2      = other._calculationFlags2;
            _userHeight             = other._userHeight;
            _referenceHeight        = other._referenceHeight;
            _dgpsCorrAgeForGPS      = other._dgpsCorrAgeForGPS;
            _dgpsCorrAgeForGLONASS  = other._dgpsCorrAgeForGLONASS;
            _dgpsCorrAgeForGalileo  = other._dgpsCorrAgeForGalileo;
            _dgpsCorrAgeForBeiDou   = other._dgpsCorrAgeForBeiDou;
        }

        /// <summary>
        /// Returns a new command with the same twelve settings.
        /// </summary>
        public override object Clone()
        {
            return new DCOLSetIdle(this);
        }
    }
}
