/*
 * Builds a challenge/response message whose first byte is the request type, followed by request
 * data whose length depends on that type. The parameterless constructor chooses GetKeyStatus with
 * no data, so only that one byte is sent.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    /// <summary>
    /// Summary description for DCOLGetChallengeResponse.
    /// </summary>
    public sealed class DCOLGetChallengeResponse : DCOLSendDataBase
    {
        public enum RequestType : byte
        {
            GetChallenge = 0x00,
            SendResponse = 0x02,
            GetKeyStatus = 0x04
        };

        private byte Request { get; set; }
        private byte[] RequestData { get; set; }

        public DCOLGetChallengeResponse(byte requestType, byte[] requestData)
            : base(DCOLSendDataID.GetChallengeResponse)
        {
            this.Request = requestType;
            this.RequestData = requestData;
        }

        public DCOLGetChallengeResponse()
            : base(DCOLSendDataID.GetChallengeResponse)
        {
            this.Request = (byte)RequestType.GetKeyStatus;
            this.RequestData = null;
        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLGetChallengeResponse(this);
        }

        #endregion

        #region IFrameSendData Members

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            frame.Add(Request);

            // GetChallenge passes RequestData with a count of 5 and SendResponse with a count of
            // 16. GetKeyStatus and any other value match no case, so RequestData is never read and
            // may be null.
            switch ((RequestType)Request)
            {
                case RequestType.GetChallenge:
                    frame.Add(RequestData, 5);
                    break;
                case RequestType.SendResponse:
                    frame.Add(RequestData, 16);
                    break;
            }
        }

        #endregion

        #region Private members

        private DCOLGetChallengeResponse(DCOLGetChallengeResponse other)
            : base(other)
        {
            this.Request = other.Request;
            // The clone holds the same RequestData array, not a copy of it.
            this.RequestData = other.RequestData;
        }

        #endregion
    }
}
