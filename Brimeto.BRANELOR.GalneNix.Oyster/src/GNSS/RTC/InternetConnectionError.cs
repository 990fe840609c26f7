namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// RTC Internet Connection Error
    /// </summary>
    public enum InternetConnectionError
    {
        /// <summary>
        /// No Error
        /// </summary>
        None,

        /// <summary>
        /// Username and password not recognised
        /// </summary>
        NotAuthorised,

        /// <summary>
        /// Some part of the connection is not valid
        /// </summary>
        InvalidSettings,

        /// <summary>
        /// Cannot open a connection to the specified server URI
        /// </summary>
        CannotOpenConnection,

        /// <summary>
        /// Server is not responding
        /// </summary>
        ServerNotResponding,

        /// <summary>
        /// No Network Available
        /// </summary>
        NoNetworkAvailable,

        /// <summary>
        /// Connection Drop
        /// </summary>
        ConnectionDropped,

        /// <summary>
        /// Waiting for position
        /// </summary>
        WaitingForPosition,
    }
}
