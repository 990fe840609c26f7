namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF
{
    using CoralReef;
    using Oyster.Basic;

    /// <summary>
	/// The class <see cref="GSOFInputConverter"/>
	/// </summary>
    public class GSOFInputConverter : BasicInputConverter<GSOFReceivedFrame, IGSOFReceivedData>
	{
        /// <summary>
        /// Event raised when data is received
        /// </summary>
        public event ProtectedEventHandler<IGSOFReceivedData> GSOFDataReceived;

        /// <summary>
        /// Initializes a new instance of the <see cref="GSOFInputConverter"/> class.
        /// </summary>
        /// <param name="basicFactory">The basic received data factory.</param>
        public GSOFInputConverter(IBasicReceivedDataFactory<GSOFReceivedFrame, IGSOFReceivedData> basicFactory):
            base(basicFactory)
        {
        }

        /// <summary>
        /// Called when [data received].
        /// </summary>
        /// <param name="data">The data.</param>
        protected override void OnDataReceived(IGSOFReceivedData data)
        {
            // Will publish the data
            base.OnDataReceived(data);
            // The base call always runs, but the GSOF-specific event is raised only for non-null,
            // valid data.
            if (data != null && data.IsValid)
                ProtectedEventHandlerHelper.Publish(GSOFDataReceived, data);
        }
    }
}
