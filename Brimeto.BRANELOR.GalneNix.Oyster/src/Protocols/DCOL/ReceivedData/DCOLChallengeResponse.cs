/*
 * Decodes a challenge-response reply frame into a login state and the raw bytes that go with it.
 * The constructor reads one state byte, then reads a block whose size depends on that state. Any
 * exception is logged and leaves the object unmarked, because MarkValid comes after every read.
 * Clone goes through the private copy constructor, which gives the clone its own LoginStateData
 * and its own copy of the byte array.
 */
using System;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
    public sealed class DCOLChallengeResponse : DCOLReceivedDataBase
    {
        #region Public Properties

        public LoginStateData Data { get; private set; }

        #endregion

        #region Constructor(s)

        public DCOLChallengeResponse(IDCOLReceivedFrame frame) : base(frame, DCOLReceivedDataID.ChallengeResponse)
        {
            try
            {
                Data = new LoginStateData();

                // The byte is cast without a range check, so a value outside LoginStateType still
                // reaches the switch and matches no case.
                Data.LoginState = (LoginStateType) FrameAccessor.GetValue(frame);

                // Block sizes per state: ReturnChallenge takes 15, ReturnAuthenticate and
                // ReturnKeyStatus take 3, and ReturnChallengeExt takes 16. Any other state leaves
                // LoginData null.
                switch (Data.LoginState)
                {
                    case LoginStateType.ReturnChallenge:
                        Data.LoginData = FrameAccessor.GetValue(frame, 15);
                        break;
                    case LoginStateType.ReturnAuthenticate:
                        Data.LoginData = FrameAccessor.GetValue(frame, 3);
                        break;
                    case LoginStateType.ReturnKeyStatus:
                        Data.LoginData = FrameAccessor.GetValue(frame, 3);
                        break;
                    case LoginStateType.ReturnChallengeExt:
                        Data.LoginData = FrameAccessor.GetValue(frame, 16);
                        break;
                }

                // Reached for every state, listed or not, as long as no read threw.
                MarkValid(frame.Timestamp);
            }
            catch (Exception e)
            {
                Log.Instance<DCOLChallengeResponse>(this).Error(e.Message, e);
            }
        }

        public override object Clone()
        {
            return new DCOLChallengeResponse(this);
        }

        /// <summary>
        /// Copy constructor used by Clone. It copies what the base constructor copies, and
        /// Data is copied to the clone.
        /// </summary>
        private DCOLChallengeResponse(DCOLChallengeResponse other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Cloning the array stops later writes to either object's LoginData from showing in
            // the other; a null array stays null.
            Data = new LoginStateData
            {
                LoginState = other.Data.LoginState,
                LoginData = other.Data.LoginData == null ? null : (byte[]) other.Data.LoginData.Clone()
            };
        }

        #endregion

        #region Supporting Types

        public enum AuthenticationStatus
        {
            Failed = 0,
            Passed = 1,
            FailedNeedPosition = 2
        }

        /// <summary>
        /// These values are the raw state byte values that the constructor casts from the frame.
        /// </summary>
        public enum LoginStateType
        {
            ReturnChallenge = 1,
            ReturnAuthenticate = 3,
            ReturnKeyStatus = 5,
            ReturnChallengeExt = 6
        }

        public class LoginStateData
        {
            #region Public Properties

            public LoginStateType LoginState { get; set; }

            public byte[] LoginData { get; set; }

            #endregion
        }

        #endregion
    }
}
