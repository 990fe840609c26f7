#region Using directives


#endregion Using directives

namespace Brimeto.MGISSDK.Positions
{
    /// <summary>
    /// Represents a position in the WGS 84 coordinate system.
    /// </summary>
    public class Wgs84Position
    {
        #region Private Data

        /// <summary>
        /// Latitude and longitude are held in radians, not degrees; callers converting from degrees
        /// must do so before storing.
        /// </summary>
        private double _latitude;
        private double _longitude;
        private double _height;
        /// <summary>
        /// The accuracies are nullable so that "unknown" stays distinct from a real accuracy of
        /// zero.
        /// </summary>
        private double? _horizontalAccuracy;
        private double? _verticalAccuracy;

        #endregion Private Data

        #region Constructors

        /// <summary>
        /// Initializes an empty instance of the <c>Wgs84Position</c> class.
        /// </summary>
        public Wgs84Position()
        {
        }

        /// <summary>
        /// Initializes an instance of the <c>Wgs84Position</c> class.
        /// </summary>
        /// <param name="latitude">Latitude in radians in the WGS 84 datum.</param>
        /// <param name="longitude">Longitude in radians in the WGS 84 datum.</param>
        /// <param name="height">Height in meters relative to the datum.</param>
        public Wgs84Position(double latitude, double longitude, double height)
        {
            // Values are stored as given, with no normalisation or range check, so out-of-range
            // angles pass through unchanged.
            _latitude = latitude;
            _longitude = longitude;
            _height = height;
        }
        #endregion Constructors

        #region Public Members and Properties

        /// <summary>
        /// Notes the current latitude.
        /// </summary>
        /// <value>The latitude of position in radians.</value>
        public double Latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }

        /// <summary>
        /// Notes the current longitude.
        /// </summary>
        /// <value>The longitude of position in radians.</value>
        public double Longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }

        /// <summary>
        /// Notes the current height.
        /// </summary>
        /// <value>The height of position in metres.</value>
        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Notes the current horizontal accuracy.
        /// </summary>
        /// <value>
        /// The accuracy of position.
        /// May be <c>null</c>.
        /// </value>
        public double? HorizontalAccuracy
        {
            // Null means no accuracy was supplied; the empty constructor leaves both accuracies
            // null and all other fields zero.
            get { return _horizontalAccuracy; }
            set { _horizontalAccuracy = value; }
        }

        /// <summary>
        /// Notes the current vertical accuracy.
        /// </summary>
        /// <value>
        /// The accuracy of position.
        /// May be <c>null</c>.
        /// </value>
        public double? VerticalAccuracy
        {
            get { return _verticalAccuracy; }
            set { _verticalAccuracy = value; }
        }

        #endregion Public Members and Properties

    }
}
