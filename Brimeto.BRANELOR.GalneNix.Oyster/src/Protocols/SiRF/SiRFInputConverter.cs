/*
 * Republishes SiRF received data on its own event after the basic converter has handled it. The
 * base OnDataReceived runs first. The data is then raised on SiRFDataReceived only when it is
 * non-null and reports IsValid through IBasicData.
 */
#region Using Directives

using Brimeto.BRANELOR.GalneNix.CoralReef;

using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

#endregion Using Directives

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    public class SiRFInputConverter : BasicInputConverter<SiRFReceivedFrame, ISiRFReceivedData>
    {
        #region Constructors

        public SiRFInputConverter( IBasicReceivedDataFactory<SiRFReceivedFrame, ISiRFReceivedData> basicFactory )
            : base( basicFactory )
        {

        }

        #endregion Constructors

        #region Overriden Methods

        protected override void OnDataReceived( ISiRFReceivedData data )
        {
            base.OnDataReceived( data );

            // Invalid data still reaches the base handler but is not republished.
            if( data != null && ( (IBasicData)data ).IsValid && data != null )
            {
                ProtectedEventHandlerHelper.Publish( SiRFDataReceived, data );
            }
        }

        #endregion Overriden Methods

        #region Public properties

        public event ProtectedEventHandler<ISiRFReceivedData> SiRFDataReceived;

        #endregion Public properties
    }
}
